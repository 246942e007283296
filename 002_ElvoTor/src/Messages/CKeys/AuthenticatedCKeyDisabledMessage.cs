using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.CKeys
{
    /// <summary>
    /// Sent when the authenticated C-Key has been disabled.
    /// </summary>
    public class AuthenticatedCKeyDisabledMessage : MessageBase
    {
    }
}
