using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Notifications
{
    /// <summary>
    /// Sent when the backup reminder notifications have been seen.
    /// </summary>
    public class BackupReminderNotificationsSetAsSeenMessage : MessageBase
    {
    }
}
