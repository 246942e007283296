/*
 * Keeps the controller-task-received notifications of a system in the inherited Entities
 * collection and passes creation and deletion on to a transceiver resolved lazily from the service
 * locator. The read methods and CreateControllerTaskReceivedNotification all call LoadData first.
 * LoadData fetches from the transceiver only while DataLoaded is false and afterwards serves the
 * cached entities. The cache does not record which idSystem filled it, so a call with a different
 * system returns the earlier system's notifications until Reset clears DataLoaded.
 * DeleteControllerTaskReceivedNotifications empties the cache but leaves it marked as loaded.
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
    public class ControllerTaskReceivedNotificationsService : DataServiceBase<ControllerTaskReceivedNotification, int>, IControllerTaskReceivedNotificationsService
    {
        #region Constructor
        public ControllerTaskReceivedNotificationsService()
            : base(ListEntityType.ControllerTaskReceivedNotifications) { }
        #endregion

        #region Properties
        /// <summary>
        /// Resolved through ServiceLocator.Current on first access and stored in _transceiver, so
        /// every later access reuses that instance.
        /// </summary>
        private IControllerTaskReceivedNotificationsTransceiver Transceiver
        {
            get
            {
                return _transceiver ?? (_transceiver = ServiceLocator.Current.GetService<IControllerTaskReceivedNotificationsTransceiver>());
            }
        }
        #endregion

        #region IControllerTaskReceivedNotificationsService members
        /// <summary>
        /// idSystem is used only if LoadData actually fetches; once loaded, the cached Entities are
        /// returned whatever system is passed.
        /// </summary>
        public ObservableCollection<ControllerTaskReceivedNotification> GetControllerTaskReceivedNotifications(int idSystem)
        {
            LogManager.LogTechnical("ControllerTaskReceivedNotificationsService::GetControllerTaskReceivedNotifications(...): getting controllerTaskReceivedNotifications ...");

            LoadData(idSystem);

            return Entities;
        }

        public int CountNotifications(int idSystem)
        {
            LogManager.LogTechnical("ControllerTaskReceivedNotificationsService::CountNotifications(...): get controllerTaskReceivedNotifications...");

            LoadData(idSystem);

            LogManager.LogTechnical("ControllerTaskReceivedNotificationsService::CountNotifications(...): entities count: " + Entities.Count);

            return Entities.Count;
        }

        /// <summary>
        /// Scans the cached entities and counts those whose Status is NotificationStatus.New; for
        /// example five cached notifications of which two are New give 2, and an empty cache gives
        /// 0.
        /// </summary>
        public int CountNewNotifications(int idSystem)
        {
            LogManager.LogTechnical("ControllerTaskReceivedNotificationsService::CountNewNotifications(...): get controllerTaskReceivedNotifications...");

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

            LogManager.LogTechnical("ControllerTaskReceivedNotificationsService::CountNewNotifications(...): new notifications entities count: " + newNotificationsCount);
            return newNotificationsCount;
        }

        /// <summary>
        /// Loading before the transceiver create means a first-time fetch cannot already contain
        /// the new notification, which AddEntity would then add a second time. The entity is added
        /// to the cache before the transceiver call, so if that call throws the cache still holds
        /// it.
        /// </summary>
        public void CreateControllerTaskReceivedNotification(ControllerTaskReceivedNotification notification)
        {
            LogManager.LogTechnical("ControllerTaskReceivedNotificationsService::CreateControllerTaskReceivedNotification(...): checking if controllerTaskReceivedNotifications must be initialized ...");
            LoadData(notification.IDSystem);

            // Add it to the service and the left panel view
            AddEntity(notification);

            LogManager.LogTechnical("ControllerTaskReceivedNotificationsService::AddControllerTaskReceivedNotification(...): adding the new controllerTaskReceivedNotification ...");
            Transceiver.CreateControllerTaskReceivedNotification(notification);
            LogManager.LogTechnical("ControllerTaskReceivedNotificationsService::AddControllerTaskReceivedNotification(...): controllerTaskReceivedNotification added...");
        }

        public void DeleteControllerTaskReceivedNotifications(int idSystem)
        {
            LogManager.LogTechnical("ControllerTaskReceivedNotificationsService::DeleteControllerTaskReceivedNotifications(...): clearing controllerTaskReceivedNotifications ...");
            // Clearing happens before the transceiver delete and DataLoaded stays true, so later
            // reads return the empty collection without fetching again.
            ClearEntities();

            LogManager.LogTechnical("ControllerTaskReceivedNotificationsService::DeleteControllerTaskReceivedNotifications(...): deleting controllerTaskReceivedNotifications ...");
            Transceiver.DeleteControllerTaskReceivedNotificationsBySystem(idSystem);
            LogManager.LogTechnical("ControllerTaskReceivedNotificationsService::DeleteControllerTaskReceivedNotifications(...): deleted");
        }

        /// <summary>
        /// idSystem is not used; turning DataLoaded off makes the next read or create fetch from
        /// the transceiver again.
        /// </summary>
        public void Reset(int idSystem)
        {
            LogManager.LogTechnical("ControllerTaskReceivedNotificationsService::Reset(...): Reset signaled");
            DataLoaded = false;
            ClearEntities();
        }
        #endregion

        #region Private members
        private void LoadData(int idSystem)
        {
            // Once loaded, every caller gets the cached entities and no fetch is made.
            if (DataLoaded)
                return;

            try
            {
                // if not loaded yet load controllerTaskReceivedNotifications
                LoadingData = true;

                // Get data from the transceiver
                LogManager.LogTechnical($"ControllerTaskReceivedNotificationsService::LoadData(): controllerTaskReceivedNotifications loading in progress...");
                ObservableCollection<ControllerTaskReceivedNotification> tmpEntities = Transceiver.GetControllerTaskReceivedNotificationsBySystem(idSystem);

                LogManager.LogTechnical("ControllerTaskReceivedNotificationsService::LoadData(): adding controllerTaskReceivedNotifications ...");
                int notificationsCount = tmpEntities.Count;
                LogManager.LogTechnical("ControllerTaskReceivedNotificationsService::LoadData(): controllerTaskReceivedNotifications to be added: " + notificationsCount);

                // Just in case it was not empty, clear the previous collection
                ClearEntities();

                // Refresh the view by adding element one by one
                for (int i = 0; i < notificationsCount; i++)
                {
                    AddEntity(tmpEntities[i]);
                }

                LogManager.LogTechnical("ControllerTaskReceivedNotificationsService::LoadData(): controllerTaskReceivedNotifications added...");
                // Set only after every fetched entity has been added, so if the fetch throws
                // DataLoaded stays false and the next call tries again.
                DataLoaded = true;
            }
            finally
            {
                // Runs on success and on exception, so LoadingData does not stay true after a
                // failed fetch.
                LoadingData = false;
            }
        }
        #endregion

        #region Local members
        private IControllerTaskReceivedNotificationsTransceiver _transceiver;
        #endregion
    }
}
