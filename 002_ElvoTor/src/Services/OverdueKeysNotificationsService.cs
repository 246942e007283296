/*
 * Caches the overdue-key notifications of one system and passes creates, deletes and status
 * changes to the notifications transceiver. LoadData fetches the list once and deletes stored
 * notifications whose key type is None. It then fetches again and copies the result into the base
 * class's entity list. Reads, counts and lookups all call LoadData first and then work on that
 * list. GetOverdueKeysNotificationListAdaptersBySystem turns each notification into a display row
 * with key, holder and hand-out details. It uses the users and employees services to find the
 * holder of a CKey.
 */
using System;
using System.Collections.ObjectModel;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.UI;
using ElvoTor.Services.Base;
using ElvoTor.DataModel.Lists.OverdueKeyNotificationList;
using ElvoTor.DataModel.Notifications;
using ElvoTor.Types.Notifications;
using ElvoTor.Utils.Persons;

namespace ElvoTor.Services
{
    public class OverdueKeysNotificationsService : DataServiceBase<OverdueKeyNotification, OverdueKeyItemID>, IOverdueKeysNotificationsService
    {
        private IOverdueKeysNotificationsTransceiver mTransceiver = null;
        public OverdueKeysNotificationsService() : base(ListEntityType.OverdueKeyNotifications)
        {
        }

        /// <summary>
        /// Resolved through the service locator on first use and cached in mTransceiver.
        /// </summary>
        private IOverdueKeysNotificationsTransceiver Transceiver
        {
            get
            {
                if (mTransceiver == null)
                {
                    mTransceiver = ServiceLocator.Current.GetService<IOverdueKeysNotificationsTransceiver>();
                }
                return mTransceiver;
            }
        }

        public ObservableCollection<OverdueKeyNotification> GetOverdueKeysNotificationsBySystem( int idSystem)
        {
            LoadData(idSystem);
            return Entities;
        }

        /// <summary>
        /// Builds a new collection on every call and leaves the cached entities unchanged. Each
        /// notification is handled inside its own try: if anything throws, the exception is logged
        /// and only that row is dropped, and the loop goes on with the next one.
        /// </summary>
        public ObservableCollection<OverdueKeyNotificationListAdapter> GetOverdueKeysNotificationListAdaptersBySystem(int idSystem)
        {
            LogManager.LogTechnical(Resources.Loc.OverdueKeyNotificationss + Resources.Loc.Service + Resources.Loc.Get + Resources.Loc.All + Resources.Loc.Adapters);

            IUsersService usersService = ServiceLocator.Current.GetService<IUsersService>();
            IEmployeesService employeesService = ServiceLocator.Current.GetService<IEmployeesService>();

            LoadData(idSystem);

            int count = Entities.Count;

            ObservableCollection<OverdueKeyNotificationListAdapter> adapterCollection = new ObservableCollection<OverdueKeyNotificationListAdapter>();

            PersonUtils personUtils = new PersonUtils();

            for (int i = 0; i < count; i++)
            {
                try
                {
                    OverdueKeyNotificationListAdapter adapter = new OverdueKeyNotificationListAdapter();
                    Person keyHolder = null;
                    HandOut key_handOut = null;

                    // Electronic and mechanical keys carry their holder directly. A CKey only has
                    // a user id, so its holder is the employee found through that user. If the
                    // user lookup throws or yields null, the catch below drops the row. Any other
                    // key type reaches the default branch, whose continue skips it without adding
                    // a row.
                    switch (Entities[i].ID.KeyType)
                    {
                        case NotificationKeyType.ElectronicKey:
                            ElectronicKey ekey = Entities[i].GetKey<ElectronicKey>();
                            keyHolder = ekey.KeyHolder;
                            adapter.KeyType = NotificationKeyType.ElectronicKey;
                            adapter.KeyName = ekey.Name;
                            adapter.KeyMark = ekey.Marking;
                            adapter.ID = ekey.ID;
                            adapter.IDSystem = ekey.IDSystem;
                            key_handOut = ekey.HandOut;
                            break;
                        case NotificationKeyType.MechanicalKey:
                            MechanicalKey mkey = Entities[i].GetKey<MechanicalKey>();
                            keyHolder = mkey.KeyHolder;
                            adapter.KeyType = NotificationKeyType.MechanicalKey;
                            adapter.KeyName = mkey.Name;
                            adapter.KeyMark = mkey.Marking;
                            adapter.ID = mkey.ID;
                            adapter.IDSystem = mkey.IDSystem;
                            key_handOut = mkey.HandOut;
                            break;
                        case NotificationKeyType.CKey:
                            CKey ckey = Entities[i].GetKey<CKey>();
                            User ckeyUser = usersService.GetUserByID(ckey.IDSystem, ckey.IDUser);
                            keyHolder = employeesService.GetEmployeeByID(ckeyUser.IDSystem, ckeyUser.IDEmployee);
                            adapter.KeyType = NotificationKeyType.CKey;
                            adapter.KeyName = ckey.Name;
                            adapter.KeyMark = ckey.Marking;
                            adapter.ID = ckey.ID;
                            adapter.IDSystem = ckey.IDSystem;
                            key_handOut = ckey.HandOut;
                            break;
                        default:
                            continue;

                    }
                    // Key Holder info:
                    if (keyHolder != null)
                    {
                        adapter.KeyHolderName = personUtils.GetPersonCompleteName(keyHolder);
                        adapter.KeyHolderEmail = keyHolder.Email;
                        adapter.KeyHolderPhone = keyHolder.Phone;
                    }
                    
                    // HandOut info:
                    if (key_handOut != null)
                    {
                        adapter.HandOutDateTime = key_handOut.HandOutDateTime;
                        adapter.HandInDateTime = key_handOut.HandInDateTime;
                    }

                    adapterCollection.Add(adapter);
                }
                catch (Exception ex)
                {
                    LogManager.LogException(ex);
                }
            }

            return adapterCollection;
        }

        public int CountNotifications(int idSystem)
        {
            LoadData(idSystem);
            LogManager.LogTechnical(Resources.Loc.Count + " " + Resources.Loc.Notificationss + ": " + Entities.Count.ToString());
            return Entities.Count;
        }
        /// <summary>
        /// Walks the cached list and counts entries whose status is New. For example, statuses New,
        /// Viewed, New give 2.
        /// </summary>
        public int CountNewNotifications(int idSystem)
        {
            LoadData(idSystem);
            int count = Entities.Count;
            int newCount = 0;
            for (int i = 0; i < count; i++)
            {
                if (Entities[i].Status == NotificationStatus.New)
                    newCount++;
            }
            LogManager.LogTechnical(Resources.Loc.Count + " " + Resources.Loc.Notificationss + " " + Resources.Loc.New + ": " + newCount.ToString());
            return newCount;
        }
        /// <summary>
        /// The notification is added to the in-memory list before the transceiver call, so the list
        /// already holds it when the transceiver runs.
        /// </summary>
        public void CreateOverdueKeyNotification(OverdueKeyNotification notification)
        {
            LogManager.LogTechnical(Resources.Loc.Create + " " + Resources.Loc.OverdueKeyNotificationss + ".");
            LoadData(notification.IDSystem);
            AddEntity(notification);
            Transceiver.CreateOverdueKeyNotification(notification);
        }

        /// <summary>
        /// The stored notifications are updated through the transceiver first. Then every cached
        /// notification is set to Viewed, so the list matches the store without fetching again.
        /// LoadData has already run, so GetOverdueKeysNotificationsBySystem returns the same cached
        /// list.
        /// </summary>
        public void SetOverdueKeyNotificationsAsSeen(int idSystem)
        {
            LogManager.LogTechnical(Resources.Loc.Set + " " + Resources.Loc.OverdueKeyNotificationss + " " + Resources.Loc.As + " " + Resources.Loc.Seen + ".");
            LoadData(idSystem);
            Transceiver.SetOverdueKeyNotificationsAsSeen(idSystem);

            ObservableCollection<ElvoTor.DataModel.OverdueKeyNotification> notifications = GetOverdueKeysNotificationsBySystem( idSystem );
            int noficationsCount = notifications.Count;

            for ( int i = 0; i < noficationsCount; i++ )
                notifications[i].Status = ElvoTor.Types.Notifications.NotificationStatus.Viewed;
        }
        /// <summary>
        /// Removes the notification from the in-memory list first, then deletes it from the store.
        /// </summary>
        public void DeleteOverdueKeyNotification(OverdueKeyNotification notification)
        {
            LogManager.LogTechnical(Resources.Loc.Delete + " " + Resources.Loc.OverdueKeyNotifications);
            LoadData(notification.IDSystem);
            RemoveEntity(notification);
            Transceiver.DeleteOverdueKeyNotification(notification);
        }

        /// <summary>
        /// Notifications are identified by the pair of key type and key id, so both must match. The
        /// same numeric id under another key type is a different notification. The first match is
        /// returned; if there is none, the miss is logged and null is returned.
        /// </summary>
        public OverdueKeyNotification GetOverdueKeyNotificationByID(int idSystem, NotificationKeyType keyType, int idKey )
        {
            LoadData(idSystem);
            int count = Entities.Count;
            for( int i = 0; i < count; i++ )
            {
                if ( Entities[i].ID.KeyType == keyType )
                {
                    if ( Entities[i].ID.IDKey == idKey )
                        return Entities[i];
                }
            }
            LogManager.LogTechnical(Resources.Loc.OverdueKeyNotification + " " + Resources.Loc.Not + " " + Resources.Loc.Found);
            return null;
        }

        /// <summary>
        /// Does not call LoadData and leaves DataLoaded as it is. If the data was already loaded,
        /// reads stay empty until Reset; if not, the next read fetches from the transceiver.
        /// </summary>
        public void DeleteOverdueKeyNotifications()
        {
            LogManager.LogTechnical(Resources.Loc.Delete + " " + Resources.Loc.All + " " + Resources.Loc.OverdueKeyNotificationss + ".");
            ClearEntities();
            Transceiver.DeleteOverdueKeyNotifications();
        }

        /// <summary>
        /// Only clears the cache; the next read fetches again from the transceiver.
        /// </summary>
        public void Reset(int idSystem)
        {
            LogManager.LogTechnical(Resources.Loc.Resets + " " + Resources.Loc.OverdueKeyNotificationss + " " + Resources.Loc.Service + ".");
            DataLoaded = false;
            ClearEntities();
        }

        /// <summary>
        /// Returns at once once loaded. Any fetched notification with key type None is deleted from
        /// the store. If at least one was deleted, the list is fetched again, so the cache holds
        /// only typed notifications. For example, 5 fetched with one None gives a delete and a
        /// second fetch of 4.
        /// </summary>
        private void LoadData(int idSystem)
        {
            if (DataLoaded)
                return;

            try
            {
                LoadingData = true;
                ObservableCollection<OverdueKeyNotification> notifications = Transceiver.GetOverdueKeysNotificationsBySystem(idSystem);
                int count = notifications.Count;
                bool removedInvalid = false;

                for (int i = 0; i < count; i++)
                {
                    if (notifications[i].ID.KeyType == NotificationKeyType.None)
                    {
                        Transceiver.DeleteOverdueKeyNotification(notifications[i]);
                        removedInvalid = true;
                    }
                }

                if (removedInvalid)
                {
                    notifications = Transceiver.GetOverdueKeysNotificationsBySystem(idSystem);
                    count = notifications.Count;
                }

                LogManager.LogTechnical(Resources.Loc.Count + " " + Resources.Loc.OverdueKeyNotificationss + ": " + count.ToString());
                ClearEntities();
                for (int i = 0; i < count; i++)
                    AddEntity(notifications[i]);

                DataLoaded = true;
            }
            finally
            {
                // Lowered even when a transceiver call throws; DataLoaded then stays false, so the
                // next call retries the whole load.
                LoadingData = false;
            }
        }
    }
}
