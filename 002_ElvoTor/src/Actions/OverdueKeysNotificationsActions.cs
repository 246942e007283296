/*
 * Creates and removes overdue-key notifications for three key kinds: mechanical keys, electronic
 * keys and CKeys. CheckForOverdueKeys scans every key of one system. It adds a New notification
 * for each handed-out key whose hand-in time is set and already past, unless that key has one, and
 * sends one message if anything was added. The other public methods keep stored notifications in
 * step with single events: a key handed in, a hand-out edited, or a mechanical key deleted. Each
 * public method first checks the NotifyOverdueKeys configuration switch and does nothing when it
 * is off.
 */
using System;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Messages.Notifications;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.HandOutIn;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Notifications;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Views.Notifications;

namespace ElvoTor.Actions
{
    public class OverdueKeysNotificationsActions : ActionsBase, IOverdueKeysNotificationsActions
    {
        /// <summary>
        /// Resolved from ServiceLocator on first use of the property and then cached. If the
        /// locator returns null, the lookup is tried again on the next access. The other service
        /// fields below follow the same pattern.
        /// </summary>
        private IMechanicalKeysService mechanicalKeysService = null;
        private IMechanicalKeysService MechanicalKeysService
        {
            get
            {
                if (this.mechanicalKeysService == null)
                {
                    this.mechanicalKeysService = ServiceLocator.Current.GetService<IMechanicalKeysService>();
                }
                return this.mechanicalKeysService;
            }
        }

        private IElectronicKeysService electronicKeysService = null;
        private IElectronicKeysService ElectronicKeysService
        {
            get
            {
                if (this.electronicKeysService == null)
                {
                    this.electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
                }
                return this.electronicKeysService;
            }
        }

        private ICKeysService ckeysService = null;
        private ICKeysService CKeysService
        {
            get
            {
                if (this.ckeysService == null)
                {
                    this.ckeysService = ServiceLocator.Current.GetService<ICKeysService>();
                }
                return this.ckeysService;
            }
        }

        private IHandOutsService handOutsService = null;
        private IHandOutsService HandOutsService
        {
            get
            {
                if (this.handOutsService == null)
                {
                    this.handOutsService = ServiceLocator.Current.GetService<IHandOutsService>();
                }
                return this.handOutsService;
            }
        }

        private IOverdueKeysNotificationsService overdueKeysNotificationsService = null;

        private IOverdueKeysNotificationsService OverdueKeysNotificationsService
        {
            get
            {
                if (this.overdueKeysNotificationsService == null)
                {
                    this.overdueKeysNotificationsService = ServiceLocator.Current.GetService<IOverdueKeysNotificationsService>();
                }
                return this.overdueKeysNotificationsService;
            }
        }


        private IConfigurationService configurationService = null;

        private IConfigurationService ConfigurationService
        {
            get
            {
                if (this.configurationService == null)
                {
                    this.configurationService = ServiceLocator.Current.GetService<IConfigurationService>();
                }
                return this.configurationService;
            }
        }

        /// <summary>
        /// Set while CheckForOverdueKeys runs, so a call that arrives while a scan is still in
        /// progress returns at once instead of starting a second scan.
        /// </summary>
        private bool inCheckNotifications = false;

        /// <summary>
        /// System of the scan in progress. CheckIfNotificationForKeyExists reads it instead of
        /// taking a parameter, so that helper depends on this being assigned first.
        /// </summary>
        private int scanSystemID = 0;

        public void CheckForOverdueKeys(int idSystem)
        {
            // An ID of zero is treated as no system, and nothing is scanned.
            if (idSystem == 0)
            {
                return;
            }

            if (this.inCheckNotifications)
            {
                return;
            }

            if (!this.ConfigurationService.Configuration.Notifications.NotifyOverdueKeys)
            {
                return;
            }

            try
            {
                // Both fields are set inside the try, so the finally clears the guard even if a
                // service call throws.
                this.inCheckNotifications = true;
                this.scanSystemID = idSystem;

                LogManager.LogTechnical("Starting to check for notifications about overdue keys");

                bool addedNotifications = false;

                // Taken once, so all three loops judge every key against the same instant. A key
                // is overdue when its hand-in time is set and strictly earlier. With minDate at
                // 10:05, a hand-in time of 10:00 creates a notification, while 10:05 or later does
                // not.
                DateTime minDate = DateTime.Now;

                // Get all mechanical keys for this system
                var mechanicalKeys = this.MechanicalKeysService.GetMechanicalKeysBySystem(idSystem);
                for (int i = 0, count = mechanicalKeys.Count; i < count; i++)
                {
                    MechanicalKey mechanicalKey = mechanicalKeys[i];
                    // Only keys currently handed out can be overdue, even if a returned key still
                    // has a hand-out record attached.
                    if (mechanicalKey.Status != KeyStatus.HandedOut)
                    {
                        continue;
                    }

                    // Without a hand-out record there is no hand-in time to compare, so the key is
                    // skipped.
                    if (mechanicalKey.HandOut == null)
                    {
                        continue;
                    }

                    // MinValue marks a hand-out with no agreed hand-in time, which never counts as
                    // overdue.
                    if (mechanicalKey.HandOut.HandInDateTime == DateTime.MinValue)
                    {
                        continue;
                    }

                    if (mechanicalKey.HandOut.HandInDateTime >= minDate)
                    {
                        continue;
                    }

                    // Keys that already have a notification are skipped, so repeated scans add no
                    // duplicates.
                    if (this.CheckIfNotificationForKeyExists(NotificationKeyType.MechanicalKey, mechanicalKey.ID))
                    {
                        continue;
                    }

                    OverdueKeyNotification notification = new OverdueKeyNotification(NotificationKeyType.MechanicalKey, mechanicalKey.ID);
                    notification.IDSystem = idSystem;
                    notification.Status = NotificationStatus.New;
                    // Each notification is stored immediately. The message below is sent only
                    // once, after all three loops have finished.
                    this.OverdueKeysNotificationsService.CreateOverdueKeyNotification(notification);
                    addedNotifications = true;
                }

                // Get all electronic keys for this system
                var electronicKeys = this.ElectronicKeysService.GetElectronicKeysBySystem(idSystem);
                // Electronic keys use the same filter as the mechanical loop, with their own
                // notification key type.
                for (int i = 0, count = electronicKeys.Count; i < count; i++)
                {
                    ElectronicKey electronicKey = electronicKeys[i];
                    if (electronicKey.Status != KeyStatus.HandedOut)
                    {
                        continue;
                    }

                    if (electronicKey.HandOut == null)
                    {
                        continue;
                    }

                    if (electronicKey.HandOut.HandInDateTime == DateTime.MinValue)
                    {
                        continue;
                    }

                    if (electronicKey.HandOut.HandInDateTime >= minDate)
                    {
                        continue;
                    }

                    if (this.CheckIfNotificationForKeyExists(NotificationKeyType.ElectronicKey, electronicKey.ID))
                    {
                        continue;
                    }

                    OverdueKeyNotification notification = new OverdueKeyNotification(NotificationKeyType.ElectronicKey, electronicKey.ID);
                    notification.IDSystem = idSystem;
                    notification.Status = NotificationStatus.New;
                    this.OverdueKeysNotificationsService.CreateOverdueKeyNotification(notification);
                    addedNotifications = true;
                }

                // Get all cKeys for this system
                var cKeys = this.CKeysService.GetCKeysBySystem(idSystem);
                // CKeys use their own CKeyStatus enum, but the filter is otherwise identical.
                for (int i = 0, count = cKeys.Count; i < count; i++)
                {
                    CKey cKey = cKeys[i];
                    if (cKey.Status != CKeyStatus.HandedOut)
                    {
                        continue;
                    }

                    if (cKey.HandOut == null)
                    {
                        continue;
                    }

                    if (cKey.HandOut.HandInDateTime == DateTime.MinValue)
                    {
                        continue;
                    }

                    if (cKey.HandOut.HandInDateTime >= minDate)
                    {
                        continue;
                    }

                    if (this.CheckIfNotificationForKeyExists(NotificationKeyType.CKey, cKey.ID))
                    {
                        continue;
                    }

                    OverdueKeyNotification notification = new OverdueKeyNotification(NotificationKeyType.CKey, cKey.ID);
                    notification.IDSystem = idSystem;
                    notification.Status = NotificationStatus.New;
                    this.OverdueKeysNotificationsService.CreateOverdueKeyNotification(notification);
                    addedNotifications = true;
                }

                if (addedNotifications)
                {
                    // One message covers the whole scan, and none is sent when nothing new was
                    // found, so listeners refresh at most once per call.
                    MessageManager.Send<OverdueKeysNewNotificationsMessage>(new OverdueKeysNewNotificationsMessage());
                }

                LogManager.LogTechnical("Finished to check for notifications about overdue keys");
            }
            finally
            {
                // Cleared on every exit path, so a failed scan does not block all later calls.
                this.inCheckNotifications = false;
            }
        }

        /// <summary>
        /// Shows the overdue key notifications of the current system.
        /// </summary>
        public void ShowOverdueKeysNotificationsList()
        {
            LogManager.LogTechnical("Open overdue keys notifications list");

            ViewManager.ShowViewDialog<ViewOverdueKeysNotificationsList>("ViewOverdueKeysNotificationsList");
        }

        /// <summary>
        /// Removes the notification of a key that was just handed in. Returns true only if a
        /// notification existed and was deleted.
        /// </summary>
        public bool CheckForKeyHandedIn(int idSystem, HandOutKeyType keyType, int idKey)
        {
            if (!this.ConfigurationService.Configuration.Notifications.NotifyOverdueKeys)
            {
                return false;
            }

            LogManager.LogTechnical("Started checking for key handed in. System=" + idSystem + " KeyType=" + keyType + " IDKey=" + idKey);

            // Translates the hand-out key kind into the notification key kind before the lookup.
            // An unknown kind becomes None.
            NotificationKeyType notificationKeyType = this.GetNotificationKeyTypeFromHandOutKeyType(keyType);
            OverdueKeyNotification notification = this.OverdueKeysNotificationsService.GetOverdueKeyNotificationByID(idSystem, notificationKeyType, idKey);
            if (notification != null)
            {
                this.OverdueKeysNotificationsService.DeleteOverdueKeyNotification(notification);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reconciles a key's notification with an edited hand-out. If a notification exists, it is
        /// removed when the hand-in time was cleared to MinValue or moved to now or later. If none
        /// exists, one is added when the hand-in time is set and already past. Any other
        /// combination returns None and changes nothing, for example an existing notification whose
        /// new hand-in time is still in the past.
        /// </summary>
        public EntityUpdateNotificationResult CheckForKeyHandOutEdited(HandOut handOut)
        {
            if (!this.ConfigurationService.Configuration.Notifications.NotifyOverdueKeys)
            {
                return EntityUpdateNotificationResult.None;
            }

            LogManager.LogTechnical("Started checking for HandOut edited. System=" + handOut.IDSystem + " IDHandOut=" + handOut.ID);

            NotificationKeyType notificationKeyType = this.GetNotificationKeyTypeFromHandOutKeyType(handOut.KeyType);
            OverdueKeyNotification notification = this.OverdueKeysNotificationsService.GetOverdueKeyNotificationByID(handOut.IDSystem, notificationKeyType, handOut.IDKey);

            if (notification != null)
            {
                if (handOut.HandInDateTime == DateTime.MinValue)
                {
                    this.OverdueKeysNotificationsService.DeleteOverdueKeyNotification(notification);
                    return EntityUpdateNotificationResult.RemovedNotification;
                }
                else if (handOut.HandInDateTime >= DateTime.Now)
                {
                    this.OverdueKeysNotificationsService.DeleteOverdueKeyNotification(notification);
                    return EntityUpdateNotificationResult.RemovedNotification;
                }
            }
            else
            {
                if (handOut.HandInDateTime != DateTime.MinValue)
                {
                    if (handOut.HandInDateTime < DateTime.Now)
                    {
                        notification = new OverdueKeyNotification(notificationKeyType, handOut.IDKey);
                        notification.IDSystem = handOut.IDSystem;
                        notification.Status = NotificationStatus.New;
                        this.OverdueKeysNotificationsService.CreateOverdueKeyNotification(notification);
                        return EntityUpdateNotificationResult.AddedNotification;
                    }
                }
            }

            return EntityUpdateNotificationResult.None;
        }

        /// <summary>
        /// Removes the notification of a deleted mechanical key and reports whether one was found.
        /// Only mechanical keys are handled here.
        /// </summary>
        public bool CheckForDeletedMechanicalKey(MechanicalKey mechanicalKey)
        {
            if (!this.ConfigurationService.Configuration.Notifications.NotifyOverdueKeys)
            {
                return false;
            }

            LogManager.LogTechnical("Started checking for Mechanical Key deleted. System=" + mechanicalKey.IDSystem + " IDMechanicalKey=" + mechanicalKey.ID);

            OverdueKeyNotification notification = this.OverdueKeysNotificationsService.GetOverdueKeyNotificationByID(mechanicalKey.IDSystem, NotificationKeyType.MechanicalKey, mechanicalKey.ID);
            if (notification != null)
            {
                this.OverdueKeysNotificationsService.DeleteOverdueKeyNotification(notification);
                return true;
            }

            return false;
        }

        /// <summary>
        /// The lookup uses scanSystemID rather than a parameter, so the answer refers to the system
        /// of the latest CheckForOverdueKeys call.
        /// </summary>
        private bool CheckIfNotificationForKeyExists(NotificationKeyType keyType, int idKey)
        {
            OverdueKeyNotification notification = this.OverdueKeysNotificationsService.GetOverdueKeyNotificationByID(this.scanSystemID, keyType, idKey);
            var exists = notification != null;
            return exists;
        }

        /// <summary>
        /// Maps the three hand-out key kinds one to one. Any other value gives
        /// NotificationKeyType.None.
        /// </summary>
        private NotificationKeyType GetNotificationKeyTypeFromHandOutKeyType(HandOutKeyType keyType)
        {
            switch (keyType)
            {
                case HandOutKeyType.MechanicalKey:
                    return NotificationKeyType.MechanicalKey;
                case HandOutKeyType.ElectronicKey:
                    return NotificationKeyType.ElectronicKey;
                case HandOutKeyType.CKey:
                    return NotificationKeyType.CKey;
                default:
                    return NotificationKeyType.None;
            }
        }
    }
}
