/*
 * Declares the notifications manager: Start and Stop, a summary with an availability flag, a
 * refresh, and separate Check methods for overdue keys, employees and visitors, backup reminders
 * and the controller.
 */
namespace ElvoTor.Managers.Notifications.Interfaces
{
    using ElvoTor.DataModel.Notifications;
    using ElvoTor.Managers.Base;

    /// <summary>
    /// Definition of the notifications Manager
    /// </summary>
    public interface INotificationsManager
    {
        void Start();
        void Stop();
        NotificationsSummary GetNotificationsSummary();
        bool AvailableNotifications { get; }

        void RefreshNotifications();
        void CheckOverdueKeys();
        void CheckOverdueEmployees();
        void CheckOverdueVisitors();
        void CheckBackupReminder();
        void CheckController();
    }
}
