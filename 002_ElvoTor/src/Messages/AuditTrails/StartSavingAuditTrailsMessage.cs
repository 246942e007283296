using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.AuditTrails
{
    /// <summary>
    /// Sent before read audit trails are saved.
    /// </summary>
    public class StartSavingAuditTrailsMessage : MessageBase
    {
    }
}
