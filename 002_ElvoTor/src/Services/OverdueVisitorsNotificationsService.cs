/*
 * Keeps a cached list of overdue-visitor notifications for a system and passes each change on to
 * the transceiver. LoadData copies the transceiver's notifications into Entities once and sets
 * DataLoaded. Every public method except Reset calls LoadData first, so later calls read and
 * change the cache until Reset clears it. Create and delete change Entities before calling the
 * transceiver, while marking as seen calls the transceiver first.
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
    public class OverdueVisitorsNotificationsService : DataServiceBase<OverdueVisitorNotification, int>, IOverdueVisitorsNotificationsService
    {
        /// <summary>
        /// Filled on first use by the Transceiver property from ServiceLocator, then reused.
        /// </summary>
        private IOverdueVisitorsNotificationsTransceiver overdueVisitorsNotificationsTransceiver;

        public OverdueVisitorsNotificationsService() : base(ListEntityType.OverdueVisitorNotifications)
        {
        }

        private IOverdueVisitorsNotificationsTransceiver Transceiver
        {
            get
            {
                if (this.overdueVisitorsNotificationsTransceiver == null)
                {
                    this.overdueVisitorsNotificationsTransceiver = ServiceLocator.Current.GetService<IOverdueVisitorsNotificationsTransceiver>();
                }
                return this.overdueVisitorsNotificationsTransceiver;
            }
        }

        /// <summary>
        /// Returns the live cached collection, so callers see later adds, removals and status
        /// changes.
        /// </summary>
        public ObservableCollection<OverdueVisitorNotification> GetOverdueVisitorsNotifications(int idSystem)
        {
            LoadData(idSystem);

            return Entities;
        }

        public int CountNotifications(int idSystem)
        {
            LoadData(idSystem);

            LogManager.LogTechnical(LanguageManager[151074] + Entities.Count);

            return Entities.Count;
        }

        public int CountNewNotifications(int idSystem)
        {
            LoadData(idSystem);

            // Counts cached notifications whose Status is New; for example, the statuses Viewed,
            // New give 1.
            int notificationsCount = Entities.Count;
            int newNotificationsCount = 0;

            for (int i = 0; i < notificationsCount; i++)
            {
                if (Entities[i].Status == NotificationStatus.New)
                {
                    newNotificationsCount++;
                }
            }

            LogManager.LogTechnical(LanguageManager[151232] + newNotificationsCount);

            return newNotificationsCount;
        }

        public void CreateOverdueVisitorNotification(OverdueVisitorNotification notification)
        {
            LogManager.LogTechnical(LanguageManager[151404]);

            LoadData(notification.IDSystem);

            // The notification is added to the cache before the transceiver call.
            AddEntity(notification);

            Transceiver.CreateOverdueVisitorNotification(notification);
        }

        public void SetOverdueVisitorNotificationsAsSeen(int idSystem)
        {
            LogManager.LogTechnical(LanguageManager[151532]);

            LoadData(idSystem);

            // The transceiver is told first, then every cached entry is set to Viewed.
            // GetOverdueVisitorsNotifications just returns Entities here, because LoadData has
            // already run.
            Transceiver.SetOverdueVisitorNotificationsAsSeen(idSystem);

            ObservableCollection<OverdueVisitorNotification> notifications = GetOverdueVisitorsNotifications(idSystem);
            int notificationsCount = notifications.Count;

            for (int i = 0; i < notificationsCount; i++)
            {
                notifications[i].Status = NotificationStatus.Viewed;
            }
        }

        public void DeleteOverdueVisitorNotification(OverdueVisitorNotification notification)
        {
            LogManager.LogTechnical(LanguageManager[151680]);

            LoadData(notification.IDSystem);

            RemoveEntity(notification);

            Transceiver.DeleteOverdueVisitorNotification(notification);
        }

        public OverdueVisitorNotification GetOverdueVisitorNotificationByIDVisitor(int idSystem, int idVisitor)
        {
            LogManager.LogTechnical(LanguageManager[151818]);

            LoadData(idSystem);

            // Finds the cached notification with GetByID, using the visitor id as the key.
            return GetByID(idVisitor);
        }

        public void DeleteOverdueVisitorNotifications(int idSystem)
        {
            LogManager.LogTechnical(LanguageManager[151960]);

            // Loading first sets DataLoaded, so after the clear, later reads keep the empty cache
            // instead of fetching from the transceiver again until Reset.
            LoadData(idSystem);

            ClearEntities();

            Transceiver.DeleteOverdueVisitorNotificationsBySystem(idSystem);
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

                ObservableCollection<OverdueVisitorNotification> notifications = Transceiver.GetOverdueVisitorsNotifications(idSystem);

                int count = notifications.Count;
                LogManager.LogTechnical(LanguageManager[152134] + count);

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
