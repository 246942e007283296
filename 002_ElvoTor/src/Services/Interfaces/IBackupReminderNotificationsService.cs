namespace ElvoTor.Services.Interfaces
{
    using System.Collections.ObjectModel;
    using ElvoTor.DataModel;
    using ElvoTor.Services.Base;

    /// <summary>
    /// IBackupReminderNotificationsService
    /// </summary>
    public interface IBackupReminderNotificationsService
    {
        /// <summary>
        /// Gets or sets a value indicating whether DataLoaded
        /// </summary>
        bool DataLoaded { get; set; }

        /// <summary>
        /// GetBackupReminderNotifications
        /// </summary>
        /// <returns>The <see cref="ObservableCollection{BackupReminderNotification}"/></returns>
        ObservableCollection<BackupReminderNotification> GetBackupReminderNotifications();

        /// <summary>
        /// GetBackupReminderNotificationByID
        /// </summary>
        /// <param name="idSystem">The idSystem<see cref="int"/></param>
        /// <returns>The <see cref="BackupReminderNotification"/></returns>
        BackupReminderNotification GetBackupReminderNotificationByID(int idSystem);

        /// <summary>
        /// CountNotifications
        /// </summary>
        /// <returns>The <see cref="int"/></returns>
        int CountNotifications();

        /// <summary>
        /// CountNewNotifications
        /// </summary>
        /// <returns>The <see cref="int"/></returns>
        int CountNewNotifications();

        /// <summary>
        /// The CreateBackupReminderNotification
        /// </summary>
        /// <param name="notification">The notification<see cref="BackupReminderNotification"/></param>
        /// <returns>The <see cref="BackupReminderNotification"/></returns>
        BackupReminderNotification CreateBackupReminderNotification(BackupReminderNotification notification);

        /// <summary>
        /// The UpdateBackupReminderNotification
        /// </summary>
        /// <param name="notification">The notification<see cref="BackupReminderNotification"/></param>
        void UpdateBackupReminderNotification(BackupReminderNotification notification);

        /// <summary>
        /// SetBackupReminderNotificationsAsSeen
        /// </summary>
        void SetBackupReminderNotificationsAsSeen();

        /// <summary>
        /// The DeleteBackupReminderNotification
        /// </summary>
        /// <param name="notification">The notification<see cref="BackupReminderNotification"/></param>
        void DeleteBackupReminderNotification(BackupReminderNotification notification);

        /// <summary>
        /// DeleteBackupReminderNotificationsBySystem
        /// </summary>
        /// <param name="idSystem">The idSystem<see cref="int"/></param>
        void DeleteBackupReminderNotificationsBySystem(int idSystem);

        /// <summary>
        /// DeleteBackupReminderNotifications
        /// </summary>
        void DeleteBackupReminderNotifications();

        /// <summary>
        /// Resets this instance
        /// </summary>
        void Reset();
    }
}
