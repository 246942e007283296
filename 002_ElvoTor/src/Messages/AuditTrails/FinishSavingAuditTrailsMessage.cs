using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.AuditTrails
{
    /// <summary>
    /// Sent after read audit trails have been saved.
    /// </summary>
    public class FinishSavingAuditTrailsMessage : MessageBase
    {
    }
}
