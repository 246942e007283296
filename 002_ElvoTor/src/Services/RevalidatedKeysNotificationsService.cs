/*
 * Holds the revalidated-key notifications of a system in the inherited Entities collection, with a
 * transceiver taken lazily from the service locator handling storage.
 * GetRevalidatedKeysNotifications, both count methods and CreateRevalidatedKeyNotification call
 * LoadData first, which fetches only while DataLoaded is false. Because the cache does not
 * remember its idSystem, switching systems needs Reset in between; otherwise the earlier system's
 * notifications are returned. DeleteRevalidatedKeyNotifications empties the cache without clearing
 * DataLoaded.
 */
using ElvoTor.DataModel;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Notifications;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;
using System.Collections.ObjectModel;

namespace ElvoTor.Services
{
    public class RevalidatedKeysNotificationsService : DataServiceBase<RevalidatedKeyNotification, int>, IRevalidatedKeysNotificationsService
    {
        #region Constructor
        public RevalidatedKeysNotificationsService()
            : base(ListEntityType.RevalidatedKeysNotifications) { }
        #endregion

        #region Properties
        /// <summary>
        /// Looked up in ServiceLocator.Current only while _transceiver is still null, then reused.
        /// </summary>
        private IRevalidatedKeysNotificationsTransceiver Transceiver
        {
            get
            {
                return _transceiver ?? (_transceiver = ServiceLocator.Current.GetService<IRevalidatedKeysNotificationsTransceiver>());
            }
        }
        #endregion

        #region IRevalidatedKeysNotificationsService members
        public ObservableCollection<RevalidatedKeyNotification> GetRevalidatedKeysNotifications(int idSystem)
        {
            LogManager.LogTechnical("RevalidatedKeysNotificationsService::GetRevalidatedKeysNotifications(...): getting revalidatedKeysNotifications ...");

            LoadData(idSystem);

            return Entities;
        }

        /// <summary>
        /// Counts the cached collection after an initial load. With DataLoaded already set no fetch
        /// happens, so notifications stored elsewhere since then are not counted.
        /// </summary>
        public int CountNotifications(int idSystem)
        {
            LogManager.LogTechnical("RevalidatedKeysNotificationsService::CountNotifications(...): get revalidatedKeysNotifications...");

            LoadData(idSystem);

            LogManager.LogTechnical("RevalidatedKeysNotificationsService::CountNotifications(...): entities count: " + Entities.Count);

            return Entities.Count;
        }

        /// <summary>
        /// Makes a linear pass over the cached entities, counting those whose Status equals
        /// NotificationStatus.New. With notifications whose statuses are New, other, New the result
        /// is 2, and with none cached it is 0.
        /// </summary>
        public int CountNewNotifications(int idSystem)
        {
            LogManager.LogTechnical("RevalidatedKeysNotificationsService::CountNewNotifications(...): get revalidatedKeysNotifications...");

            LoadData(idSystem);

            int notificationsCount = Entities.Count;

            int newNotificationsCount = 0;
            for (int i = 0; i < notificationsCount; i++)
            {
                if (Entities[i].Status == NotificationStatus.New)
                {
                    newNotificationsCount++;
                }
            }

            LogManager.LogTechnical("RevalidatedKeysNotificationsService::CountNewNotifications(...): new notifications entities count: " + newNotificationsCount);
            return newNotificationsCount;
        }

        /// <summary>
        /// The load comes first so that a first-time fetch neither wipes the added notification
        /// through its ClearEntities nor already contains it from the transceiver create. The cache
        /// is updated before the transceiver call, so a failing create leaves the notification
        /// cached.
        /// </summary>
        public void CreateRevalidatedKeyNotification(RevalidatedKeyNotification notification)
        {
            LogManager.LogTechnical("RevalidatedKeysNotificationsService::CreateRevalidatedKeyNotification(...): checking if revalidatedKeysNotifications must be initialized ...");
            LoadData(notification.IDSystem);

            // Add it to the service and the left panel view
            AddEntity(notification);

            LogManager.LogTechnical("RevalidatedKeysNotificationsService::CreateRevalidatedKeyNotification(...): adding the new revalidatedKeyNotification ...");
            Transceiver.CreateRevalidatedKeyNotification(notification);
            LogManager.LogTechnical("RevalidatedKeysNotificationsService::CreateRevalidatedKeyNotification(...): revalidatedKeyNotification added...");
        }

        public void DeleteRevalidatedKeyNotifications(int idSystem)
        {
            LogManager.LogTechnical("RevalidatedKeysNotificationsService::DeleteRevalidatedKeyNotifications(...): clearing revalidatedKeyNotifications ...");
            // The cache is emptied before the transceiver delete. Because DataLoaded is left true,
            // later reads return the empty collection rather than refetching.
            ClearEntities();

            LogManager.LogTechnical("RevalidatedKeysNotificationsService::DeleteRevalidatedKeyNotifications(...): deleting revalidatedKeyNotifications ...");
            Transceiver.DeleteRevalidatedKeysNotificationsBySystem(idSystem);
            LogManager.LogTechnical("RevalidatedKeysNotificationsService::DeleteRevalidatedKeyNotifications(...): deleted");
        }

        /// <summary>
        /// idSystem is not used; clearing DataLoaded and the entities forces the next call to fetch
        /// again.
        /// </summary>
        public void Reset(int idSystem)
        {
            LogManager.LogTechnical("RevalidatedKeysNotificationsService::Reset(...): Reset signaled");
            DataLoaded = false;
            ClearEntities();
        }
        #endregion

        #region Private members
        private void LoadData(int idSystem)
        {
            // Guard that makes every later call reuse the cached entities.
            if (DataLoaded)
                return;

            try
            {
                // if not loaded yet load revalidatedKeysNotifications
                LoadingData = true;

                // Get data from the transceiver
                LogManager.LogTechnical($"RevalidatedKeysNotificationsService::LoadData(): revalidatedKeysNotifications loading in progress...");
                ObservableCollection<RevalidatedKeyNotification> tmpEntities = Transceiver.GetRevalidatedKeysNotificationsBySystem(idSystem);

                LogManager.LogTechnical("RevalidatedKeysNotificationsService::LoadData(): adding revalidatedKeysNotifications ...");
                int notificationsCount = tmpEntities.Count;
                LogManager.LogTechnical("RevalidatedKeysNotificationsService::LoadData(): revalidatedKeysNotifications to be added: " + notificationsCount);

                // Just in case it was not empty, clear the previous collection
                ClearEntities();

                // Refresh the view by adding element one by one
                for (int i = 0; i < notificationsCount; i++)
                {
                    AddEntity(tmpEntities[i]);
                }

                LogManager.LogTechnical("RevalidatedKeysNotificationsService::LoadData(): revalidatedKeysNotifications added...");
                // Reached only after all fetched notifications are added; an exception before it
                // keeps DataLoaded false so the next call retries.
                DataLoaded = true;
            }
            finally
            {
                // LoadingData is cleared on both success and failure.
                LoadingData = false;
            }
        }
        #endregion

        #region Local members
        private IRevalidatedKeysNotificationsTransceiver _transceiver;
        #endregion
    }
}
