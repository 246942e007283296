/*
 * Declares storage of overdue-key notifications, shaped like the employee and visitor ones but
 * with an extra delete that spans all systems.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Interfaces
{
    /// <summary>
    /// Notifications of keys handed out past their hand-in date.
    /// </summary>
    public interface IOverdueKeysNotificationsTransceiver
    {
        OverdueKeyNotification CreateOverdueKeyNotification(OverdueKeyNotification notification);
        ObservableCollection<OverdueKeyNotification> GetOverdueKeysNotificationsBySystem(int idSystem);
        void SetOverdueKeyNotificationsAsSeen(int idSystem);
        void DeleteOverdueKeyNotification(OverdueKeyNotification notification);
        /// <summary>
        /// Takes no system ID, unlike DeleteOverdueKeysNotificationsBySystem, so it is not limited
        /// to one system.
        /// </summary>
        void DeleteOverdueKeyNotifications();
        void DeleteOverdueKeysNotificationsBySystem(int idSystem);
    }
}
