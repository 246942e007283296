/*
 * Keeps an in-memory cache of backup reminder notifications. The cache is filled from the backup
 * reminder transceiver by the first call that needs it and kept until Reset. Every public read and
 * write first calls LoadDataIfNeeded, so the cache and the DataLoaded flag from DataServiceBase
 * are in place before Entities is used. Reads and counts are answered from the cache alone.
 * Create, delete and mark-as-seen also go to the transceiver and then mirror the change in the
 * cache, while update goes only to the transceiver.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using ElvoTor.DataModel;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Notifications;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.UI;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Services
{
    public class BackupReminderNotificationsService : DataServiceBase<BackupReminderNotification, int>, IBackupReminderNotificationsService
    {
        #region Fields

        /// <summary>
        /// Resolved lazily by the Transceiver property and then reused for the life of the service.
        /// </summary>
        private IBackupReminderNotificationsTransceiver _transceiver;

        #endregion

        #region Constructors

        /// <summary>
        /// Passes the list type to DataServiceBase, which holds the Entities collection and the
        /// DataLoaded and LoadingData flags used below.
        /// </summary>
        public BackupReminderNotificationsService()
            : base(ListEntityType.BackupReminderNotifications)
        { }

        #endregion

        #region Properties

        private IBackupReminderNotificationsTransceiver Transceiver
        {
            get
            {
                // The service locator is asked only while the field is null, so later calls return
                // the same transceiver instance.
                _transceiver = _transceiver ?? ServiceLocator.Current.GetService<IBackupReminderNotificationsTransceiver>();
                return _transceiver;
            }
        }

        #endregion
        #region IBackupReminderNotificationsService

        /// <summary>
        /// Gets the backup recminder notifications.
        /// </summary>
        public ObservableCollection<BackupReminderNotification> GetBackupReminderNotifications()
        {
            LoadDataIfNeeded();
            return Entities;
        }

        /// <summary>
        /// Gets the backup reminder notification by ID.
        /// </summary>
        /// <param name="idSystem"></param>
        /// <returns></returns>
        public BackupReminderNotification GetBackupReminderNotificationByID(int idSystem)
        {
            LoadDataIfNeeded();

            int notificationsCount = this.Entities.Count;
            for (int i = 0; i < notificationsCount; ++i)
            {
                // Matches on IDSystem, not on a notification ID, so with several notifications for
                // one system the first in cache order is returned; null when none matches or the
                // cache is empty.
                if (Entities[i].IDSystem == idSystem)
                {
                    return Entities[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Counts the notifications.
        /// </summary>
        /// <returns></returns>
        public int CountNotifications()
        {
            LoadDataIfNeeded();
            LogManager.LogTechnical("CountNotifications:" + Entities.Count.ToString());
            return Entities.Count;
        }

        /// <summary>
        /// Counts the new notifications.
        /// </summary>
        /// <returns></returns>
        public int CountNewNotifications()
        {
            LoadDataIfNeeded();
            int notificationsCount = Entities.Count;
            int result = 0;
            for (int i = 0; i < notificationsCount; ++i)
            {
                // Only notifications whose Status is New are counted; for example statuses New,
                // Viewed, New give 2.
                if (Entities[i].Status == NotificationStatus.New)
                {
                    result++;
                }
            }
            LogManager.LogTechnical("CountNewBackupReminderNotifications:" + result.ToString());
            return result;
        }

        /// <summary>
        /// Creates the backup reminder notification.
        /// </summary>
        /// <param name="notification"></param>
        public BackupReminderNotification CreateBackupReminderNotification(BackupReminderNotification notification)
        {
            LogManager.LogTechnical("Start BackupReminderNotificationsService_CreateBackupReminderNotification");

            LoadDataIfNeeded();

            LogManager.LogTechnical("BackupReminderNotificationsService_CreateBackupReminderNotification LoadDataIfNeeded End");

            // The transceiver is called before the cache is touched, and its returned object, not
            // the argument, is what gets cached and returned; if the call throws, the cache stays
            // unchanged.
            notification = Transceiver.CreateBackupReminderNotification(notification);

            AddEntity(notification);

            LogManager.LogTechnical("BackupReminderNotificationsService_CreateBackupReminderNotification AddEntity(notification) End");
            
            return notification;
        }

        /// <summary>
        /// Updates the backup reminder notification.
        /// </summary>
        /// <param name="notification"></param>
        public void UpdateBackupReminderNotification(BackupReminderNotification notification)
        {
            LogManager.LogTechnical("Start BackupReminderNotificationsService_UpdateBackupReminderNotification");

            LoadDataIfNeeded();

            LogManager.LogTechnical("BackupReminderNotificationsService_UpdateBackupReminderNotification LoadDataIfNeeded End");

            // Only the transceiver is told; the cache is not changed here, so it shows the update
            // only when the caller passed the same object the cache holds.
            Transceiver.UpdateBackupReminderNotification(notification);

            LogManager.LogTechnical("BackupReminderNotificationsService_UpdateBackupReminderNotification End");
        }

        /// <summary>
        /// Sets the backup reminder notifications as seen.
        /// </summary>
        public void SetBackupReminderNotificationsAsSeen()
        {
            LogManager.LogTechnical("Start BackupReminderNotificationsService_SetBackupReminderNotificationsAsSeen");

            LoadDataIfNeeded();

            // Stored statuses are changed before the cached ones; each cached notification is then
            // set to Viewed whatever its earlier status, so CountNewNotifications returns 0
            // afterwards.
            Transceiver.SetBackupReminderNotificationsAsSeen();

            ObservableCollection<BackupReminderNotification> backupReminderNotifications = GetBackupReminderNotifications();

            int backupReminderNotificationCount = backupReminderNotifications.Count;
            for (int i = 0; i < backupReminderNotificationCount; ++i)
            {
                backupReminderNotifications[i].Status = NotificationStatus.Viewed;
            }

            LogManager.LogTechnical("BackupReminderNotificationsService_SetBackupReminderNotificationsAsSeen End");
        }

        /// <summary>
        /// Deletes the backup reminder notification.
        /// </summary>
        /// <param name="notification"></param>
        public void DeleteBackupReminderNotification(BackupReminderNotification notification)
        {
            LogManager.LogTechnical("Start BackupReminderNotificationsService_DeleteBackupReminderNotification");

            LoadDataIfNeeded();

            // The cache entry is removed before the transceiver call, so if that call throws the
            // notification is gone from the cache but may remain in storage.
            RemoveEntity(notification);

            LogManager.LogTechnical("BackupReminderNotificationsService_DeleteBackupReminderNotification RemoveEntity End");

            Transceiver.DeleteBackupReminderNotification(notification);

            LogManager.LogTechnical("BackupReminderNotificationsService_DeleteBackupReminderNotification End");
        }

        /// <summary>
        /// Deletes backup reminder notifications for the specified system
        /// </summary>         
        /// <param name="idSystem"></param>
        public void DeleteBackupReminderNotificationsBySystem(int idSystem)
        {
            LogManager.LogTechnical("Start BackupReminderNotificationsService_DeleteBackupReminderNotificationsBySystem");

            LoadDataIfNeeded();

            LogManager.LogTechnical("BackupReminderNotificationsService_DeleteBackupReminderNotificationsBySystem LoadDataIfNeeded End");

            // Stored notifications of the system are deleted first; the cache is then brought in
            // line.
            Transceiver.DeleteBackupReminderNotificationsBySystem(idSystem);

            int notificationsCount = Entities.Count;
            // Matches are gathered into a separate list before removal because removing from
            // Entities inside the index loop, with its count fixed at the start, would shift later
            // items and run past the end.
            List<BackupReminderNotification> backupReminderNotificationsInSystem = new List<BackupReminderNotification>();
            for (int i = 0; i < notificationsCount; ++i)
            {
                if (Entities[i].IDSystem == idSystem)
                {
                    backupReminderNotificationsInSystem.Add(Entities[i]);
                }
            }

            int backupReminderNotificationsInSystemCount = backupReminderNotificationsInSystem.Count;

            for (int i = 0; i < backupReminderNotificationsInSystemCount; ++i)
            {
                Entities.Remove(backupReminderNotificationsInSystem[i]);
            }
            LogManager.LogTechnical("BackupReminderNotificationsService_DeleteBackupReminderNotificationsBySystem End");
        }

        /// <summary>
        /// Deletes the backup reminder notifications.
        /// </summary>
        /// <returns></returns>
        public void DeleteBackupReminderNotifications()
        {
            LogManager.LogTechnical("Start BackupReminderNotificationsService_DeleteBackupReminderNotifications");

            LoadDataIfNeeded();

            // DataLoaded stays true after clearing, so later reads return the empty cache without
            // asking the transceiver again.
            ClearEntities();

            LogManager.LogTechnical("BackupReminderNotificationsService_DeleteBackupReminderNotifications ClearEntities() End");

            Transceiver.DeleteBackupReminderNotifications();

            LogManager.LogTechnical("BackupReminderNotificationsService_DeleteBackupReminderNotifications End");
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public void Reset()
        {
            // Clearing DataLoaded makes the next public call reload from the transceiver.
            DataLoaded = false;

            ClearEntities();
        }

        public void CheckForBackupReminder()
        {
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Loads the data if needed.
        /// </summary>
        private void LoadDataIfNeeded()
        {
            //check if the backup reminder notifications collection is already loaded
            if (DataLoaded)
            {
                return;
            }

            // LoadingData is set for the duration of the load and reset in finally even when the
            // transceiver throws; DataLoaded is then still false, so the next call tries again.
            try
            {
                LoadingData = true;

                LogManager.LogTechnical("BackupReminderNotificationsService_GetBackupReminderNotifications");
                ObservableCollection<BackupReminderNotification> notificationsData = Transceiver.GetBackupReminderNotifications();

                LogManager.LogTechnical("BackupReminderNotificationsService_GetBackupReminderNotifications End");

                int notificationsDataCount = notificationsData.Count;
                LogManager.LogTechnical("Nr Notifications:" + notificationsDataCount.ToString());

                // Cleared before refilling so a reload after Reset does not add the items twice.
                ClearEntities();

                for (int i = 0; i < notificationsDataCount; ++i)
                {
                    AddEntity(notificationsData[i]);
                }

                LogManager.LogTechnical("Base LoadDataIfNeeded End");

                // Set only after all items were added, so a failed load is never marked as loaded.
                DataLoaded = true;
            }
            finally
            {
                LoadingData = false;
            }
        }
        #endregion
    }
}
