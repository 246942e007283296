/*
 * Stores and reads backup reminder notifications. Some calls are scoped to a system. The
 * no-argument delete, get and SetBackupReminderNotificationsAsSeen take no system ID, unlike the
 * BySystem variants.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Interfaces
{
    /// <summary>
    /// Reminders to make a backup.
    /// </summary>
    public interface IBackupReminderNotificationsTransceiver
    {
        BackupReminderNotification CreateBackupReminderNotification(BackupReminderNotification notification);
        void UpdateBackupReminderNotification(BackupReminderNotification notification);
        void DeleteBackupReminderNotification(BackupReminderNotification notification);
        void DeleteBackupReminderNotifications();
        void DeleteBackupReminderNotificationsBySystem(int idSystem);
        ObservableCollection<BackupReminderNotification> GetBackupReminderNotifications();
        ObservableCollection<BackupReminderNotification> GetBackupReminderNotificationsBySystem(int idSystem);
        /// <summary>
        /// Takes no arguments, so the caller cannot pick which notifications are marked as seen.
        /// </summary>
        void SetBackupReminderNotificationsAsSeen();
    }
}
