using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Main
{
    /// <summary>
    /// Sent when the system key has been authenticated.
    /// </summary>
    public class SystemKeyAuthenticatedMessage : MessageBase
    {
    }
}
