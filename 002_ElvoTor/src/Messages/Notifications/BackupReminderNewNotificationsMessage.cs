using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Notifications
{
    /// <summary>
    /// Sent when new backup reminder notifications are there.
    /// </summary>
    public class BackupReminderNewNotificationsMessage : MessageBase
    {
    }
}
