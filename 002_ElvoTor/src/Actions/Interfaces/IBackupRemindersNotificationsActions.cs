namespace ElvoTor.Actions.Interfaces
{
    /// <summary>
    /// Definition of the Backup reminders notifications actions.
    /// </summary>
    public interface IBackupRemindersNotificationsActions
    {
        void CheckForBackupReminders();
    }
}
