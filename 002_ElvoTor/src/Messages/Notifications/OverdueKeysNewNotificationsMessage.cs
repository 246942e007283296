using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Notifications
{
    /// <summary>
    /// Sent when new overdue key notifications are there.
    /// </summary>
    public class OverdueKeysNewNotificationsMessage : MessageBase
    {
    }
}
