/*
 * Keeps a cached list of overdue-employee notifications for a system and passes each change on to
 * the transceiver. LoadData fills Entities from the transceiver once and sets DataLoaded. Every
 * public method except DeleteOverdueEmployeeNotifications and Reset calls LoadData first, so later
 * calls work on the cache until Reset clears it. Create and single delete change Entities before
 * calling the transceiver, while marking as seen calls the transceiver first.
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
    public class OverdueEmployeesNotificationsService : DataServiceBase<OverdueEmployeeNotification, int>, IOverdueEmployeesNotificationsService
    {
        /// <summary>
        /// Filled on first use by the Transceiver property from ServiceLocator, then reused.
        /// </summary>
        private IOverdueEmployeesNotificationsTransceiver overdueEmployeesNotificationsTransceiver;

        public OverdueEmployeesNotificationsService() : base(ListEntityType.OverdueEmployeeNotifications)
        {
        }

        private IOverdueEmployeesNotificationsTransceiver Transceiver
        {
            get
            {
                if (this.overdueEmployeesNotificationsTransceiver == null)
                {
                    this.overdueEmployeesNotificationsTransceiver = ServiceLocator.Current.GetService<IOverdueEmployeesNotificationsTransceiver>();
                }
                return this.overdueEmployeesNotificationsTransceiver;
            }
        }

        /// <summary>
        /// Returns the live cached collection, so callers see later adds, removals and status
        /// changes.
        /// </summary>
        public ObservableCollection<OverdueEmployeeNotification> GetOverdueEmployeesNotifications(int idSystem)
        {
            LoadData(idSystem);

            return Entities;
        }

        public int CountNotifications(int idSystem)
        {
            LoadData(idSystem);

            LogManager.LogTechnical(LanguageManager[152241] + Entities.Count);

            return Entities.Count;
        }

        public int CountNewNotifications(int idSystem)
        {
            LoadData(idSystem);

            // Counts cached notifications whose Status is New; for example, the statuses New,
            // Viewed, New give 2.
            int notificationsCount = Entities.Count;
            int newNotificationsCount = 0;

            for (int i = 0; i < notificationsCount; i++)
            {
                if (Entities[i].Status == NotificationStatus.New)
                {
                    newNotificationsCount++;
                }
            }

            LogManager.LogTechnical(LanguageManager[152401] + newNotificationsCount);

            return newNotificationsCount;
        }

        public void CreateOverdueEmployeeNotification(OverdueEmployeeNotification notification)
        {
            LogManager.LogTechnical(LanguageManager[152573]);

            LoadData(notification.IDSystem);

            // The notification is added to the cache before the transceiver call.
            AddEntity(notification);

            Transceiver.CreateOverdueEmployeeNotification(notification);
        }

        public void SetOverdueEmployeeNotificationsAsSeen(int idSystem)
        {
            LogManager.LogTechnical(LanguageManager[152715]);

            LoadData(idSystem);

            // The transceiver is told first, then every cached entry is set to Viewed. The call to
            // GetOverdueEmployeesNotifications just returns Entities here, because LoadData has
            // already run.
            Transceiver.SetOverdueEmployeeNotificationsAsSeen(idSystem);

            ObservableCollection<OverdueEmployeeNotification> notifications = GetOverdueEmployeesNotifications(idSystem);
            int notificationsCount = notifications.Count;

            for(int i=0; i < notificationsCount; i++)
            {
                notifications[i].Status = NotificationStatus.Viewed;
            }
        }

        public void DeleteOverdueEmployeeNotification(OverdueEmployeeNotification notification)
        {
            LogManager.LogTechnical(LanguageManager[152864]);

            LoadData(notification.IDSystem);

            RemoveEntity(notification);

            Transceiver.DeleteOverdueEmployeeNotification(notification);
        }

        public OverdueEmployeeNotification GetOverdueEmployeeNotificationByIDEmployee(int idSystem, int idEmployee)
        {
            LogManager.LogTechnical(LanguageManager[153002]);

            LoadData(idSystem);

            // Finds the cached notification with GetByID, using the employee id as the key.
            return GetByID(idEmployee);
        }

        /// <summary>
        /// Clears the cache without calling LoadData or changing DataLoaded. If data was loaded
        /// earlier, later reads return the empty cache until Reset runs.
        /// </summary>
        public void DeleteOverdueEmployeeNotifications(int idSystem)
        {
            LogManager.LogTechnical(LanguageManager[153141]);

            ClearEntities();

            Transceiver.DeleteOverdueEmployeeNotificationsBySystem(idSystem);
        }

        public void Reset(int idSystem)
        {
            DataLoaded = false;

            this.ClearEntities();
        }

        /// <summary>
        /// Loads only once. While DataLoaded is true, the idSystem argument is ignored, so a call
        /// for another system returns the cached entries until Reset. LoadingData is reset in the
        /// finally block even when the transceiver throws, and DataLoaded then stays false, so the
        /// next call retries.
        /// </summary>
        private void LoadData(int idSystem)
        {
            if (DataLoaded)
            {
                return;
            }

            try
            {
                LoadingData = true;

                ObservableCollection<OverdueEmployeeNotification> notifications = Transceiver.GetOverdueEmployeesNotifications(idSystem);

                int count = notifications.Count;
                LogManager.LogTechnical(LanguageManager[152691] + count);

                // Clearing before the copy keeps entries from an earlier load from staying next to
                // the new ones.
                ClearEntities();

                for (int i = 0; i < count; i++)
                {
                    AddEntity(notifications[i]);
                }

                DataLoaded = true;
            }
            finally
            {
                LoadingData = false;
            }
        }
    }
}
