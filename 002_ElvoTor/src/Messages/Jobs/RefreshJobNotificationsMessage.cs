using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Jobs
{
    /// <summary>
    /// Asks to refresh the job notifications.
    /// </summary>
    public class RefreshJobNotificationsMessage : MessageBase
    {
    }
}
