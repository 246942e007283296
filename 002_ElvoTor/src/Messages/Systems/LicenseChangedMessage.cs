using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Systems
{
    /// <summary>
    /// Sent when the licence has changed.
    /// </summary>
    public class LicenseChangedMessage : MessageBase
    {
    }
}
