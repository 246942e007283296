using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Configuration
{
    /// <summary>
    /// Sent when the backup reminder day has been changed.
    /// </summary>
    public class ConfigurationBackupReminderDayChangedMessage : MessageBase
    {
    }
}
