using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Notifications
{
    /// <summary>
    /// Sent when a backup reminder notification has been deleted.
    /// </summary>
    public class BackupReminderNotificationDeletedMessage : MessageBase
    {
    }
}
