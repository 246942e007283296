/*
 * Declares the operations on a system's notifications about keys past their due date. They can be
 * listed as entities or as list adapters, counted in full or only unseen ones, created, deleted,
 * all marked as seen, or found one at a time.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.OverdueKeyNotificationList;
using ElvoTor.Types.Notifications;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    /// <summary>
    /// Notifications about keys not handed in by their due date.
    /// </summary>
    public interface IOverdueKeysNotificationsService
    {
        bool DataLoaded { get; set; }
        ObservableCollection<OverdueKeyNotification> GetOverdueKeysNotificationsBySystem(int idSystem);
        ObservableCollection<OverdueKeyNotificationListAdapter> GetOverdueKeysNotificationListAdaptersBySystem(int idSystem);
        int CountNotifications(int idSystem);
        /// <summary>
        /// Only the notifications not yet seen.
        /// </summary>
        int CountNewNotifications(int idSystem);
        void CreateOverdueKeyNotification(OverdueKeyNotification notification);
        void SetOverdueKeyNotificationsAsSeen(int idSystem);
        void DeleteOverdueKeyNotification(OverdueKeyNotification notification);
        /// <summary>
        /// The notification is found by the system, the key's type and the key's ID, not by an ID
        /// of its own.
        /// </summary>
        OverdueKeyNotification GetOverdueKeyNotificationByID(int idSystem, NotificationKeyType keyType, int idKey);
    }
}
