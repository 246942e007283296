/*
 * Declares create, list and per-system delete of revalidated-key notifications; unlike the overdue
 * notifications they have no seen call and no single delete.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Interfaces
{
    /// <summary>
    /// Notifications of keys revalidated remotely.
    /// </summary>
    public interface IRevalidatedKeysNotificationsTransceiver
    {
        RevalidatedKeyNotification CreateRevalidatedKeyNotification(RevalidatedKeyNotification notification);
        ObservableCollection<RevalidatedKeyNotification> GetRevalidatedKeysNotificationsBySystem(int idSystem);
        void DeleteRevalidatedKeysNotificationsBySystem(int idSystem);
    }
}
