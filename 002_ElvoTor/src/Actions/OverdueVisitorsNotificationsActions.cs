/*
 * Creates and removes overdue-visitor notifications. CheckForOverdueVisitors scans all visitors of
 * the program's current system. It adds a New notification for each visitor who is not Inactive,
 * whose out time is set and already past, and who has none yet, then sends one message if any were
 * added. The remaining public methods adjust a single visitor's notification when that visitor is
 * created, updated, activated, deactivated or deleted, and they report whether they changed
 * anything. Each method does nothing when the NotifyOverdueVisitors configuration switch is off,
 * and services are fetched lazily from the service locator.
 */
using System;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.Messages.Notifications;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.HandOutIn;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Notifications;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Actions
{
    public class OverdueVisitorsNotificationsActions : ActionsBase, IOverdueVisitorsNotificationsActions
    {
        /// <summary>
        /// Resolved from ServiceLocator on first access and then cached. A null result is looked up
        /// again next time. The fields below follow the same pattern.
        /// </summary>
        private IVisitorsService visitorsService = null;
        private IVisitorsService VisitorsService
        {
            get
            {
                if (this.visitorsService == null)
                {
                    this.visitorsService = ServiceLocator.Current.GetService<IVisitorsService>();
                }
                return this.visitorsService;
            }
        }

        private IOverdueVisitorsNotificationsService overdueVisitorsNotificationsService = null;

        private IOverdueVisitorsNotificationsService OverdueVisitorsNotificationsService
        {
            get
            {
                if (this.overdueVisitorsNotificationsService == null)
                {
                    this.overdueVisitorsNotificationsService = ServiceLocator.Current.GetService<IOverdueVisitorsNotificationsService>();
                }
                return this.overdueVisitorsNotificationsService;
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
        /// Guards CheckForOverdueVisitors, so a call made while a scan is running returns at once.
        /// </summary>
        private bool inCheckNotifications = false;

        public void CheckForOverdueVisitors()
        {
            if (this.inCheckNotifications)
            {
                return;
            }

            if (!this.ConfigurationService.Configuration.Notifications.NotifyOverdueVisitors)
            {
                return;
            }

            try
            {
                // Set inside the try, so the finally releases the guard even when a service call
                // throws.
                this.inCheckNotifications = true;

                LogManager.LogTechnical("Starting to check for notifications about overdue visitors");

                bool addedNotifications = false;

                // The visitor list always comes from the program context's current system, not
                // from a parameter.
                var allVisitors = this.VisitorsService.GetVisitorsBySystem(ProgramContext.Current.System.CurrentSystem.ID);
                // Captured once, so every visitor is compared with the same instant. With 14:00
                // here, an out time of 13:30 counts as overdue, while 14:00 does not.
                DateTime minDate = DateTime.Now;

                for (int i = 0, count = allVisitors.Count; i < count; i++)
                {
                    Person visitor = allVisitors[i];
                    // A null or MinValue out time means no leave time was recorded, so the visitor
                    // cannot be overdue.
                    if (visitor.VisitorOutDateTime == null)
                    {
                        continue;
                    }

                    if (visitor.VisitorOutDateTime.Value == DateTime.MinValue)
                    {
                        continue;
                    }

                    if (visitor.VisitorOutDateTime >= minDate)
                    {
                        continue;
                    }

                    // Inactive visitors get no notification from the scan.
                    if (visitor.Status == PersonStatus.Inactive)
                    {
                        continue;
                    }

                    // Visitors with an existing notification are skipped, so repeated scans add no
                    // duplicates.
                    if (this.CheckIfNotificationForVisitorExists(visitor))
                    {
                        continue;
                    }

                    OverdueVisitorNotification notification = new OverdueVisitorNotification();
                    notification.IDSystem = visitor.IDSystem;
                    notification.ID = visitor.ID;
                    notification.Status = NotificationStatus.New;
                    // This replaces the visitor's system ID assigned above, so the notification is
                    // stored under the program's current system.
                    notification.IDSystem = ProgramContext.Current.System.CurrentSystem.ID;
                    this.OverdueVisitorsNotificationsService.CreateOverdueVisitorNotification(notification);
                    addedNotifications = true;
                }

                // One message per scan, sent only when something new was stored.
                if (addedNotifications)
                {
                    MessageManager.Send<OverdueVisitorsNewNotificationsMessage>(new OverdueVisitorsNewNotificationsMessage());
                }

                LogManager.LogTechnical("Finished to check for notifications about overdue visitors");
            }
            finally
            {
                this.inCheckNotifications = false;
            }
        }

        /// <summary>
        /// Deletes a visitor's notification on deactivation. The status is read from the visitor
        /// attached to the stored notification, not from the parameter. Removal therefore happens
        /// only when that linked record shows Inactive, and the method returns true only then.
        /// </summary>
        public bool CheckForVisitorDeactivated(Person visitor)
        {
            if (!this.ConfigurationService.Configuration.Notifications.NotifyOverdueVisitors)
            {
                return false;
            }

            LogManager.LogTechnical("Started checking for visitor disactivated. System=" + visitor.IDSystem + " ID=" + visitor.ID);

            OverdueVisitorNotification notification = this.OverdueVisitorsNotificationsService.GetOverdueVisitorNotificationByIDVisitor(visitor.IDSystem, visitor.ID);
            if (notification != null)
            {
                if (notification.Visitor.Status == PersonStatus.Inactive)
                {
                    this.OverdueVisitorsNotificationsService.DeleteOverdueVisitorNotification(notification);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Adds a notification for a reactivated visitor whose out time is set and past, unless one
        /// already exists. Returns true only when it added one. Unlike the scan, it keeps the
        /// visitor's own system ID and does not check the visitor's status.
        /// </summary>
        public bool CheckForVisitorActivated(Person visitor)
        {
            if (!this.ConfigurationService.Configuration.Notifications.NotifyOverdueVisitors)
            {
                return false;
            }

            LogManager.LogTechnical("Started checking for visitor disactivated. System=" + visitor.IDSystem + " ID=" + visitor.ID);

            if (visitor.VisitorOutDateTime != null)
            {
                if (visitor.VisitorOutDateTime.Value != DateTime.MinValue)
                {
                    if (visitor.VisitorOutDateTime < DateTime.Now)
                    {
                        OverdueVisitorNotification notification = this.OverdueVisitorsNotificationsService.GetOverdueVisitorNotificationByIDVisitor(visitor.IDSystem, visitor.ID);
                        if (notification == null)
                        {
                            notification = new OverdueVisitorNotification();
                            notification.IDSystem = visitor.IDSystem;
                            notification.ID = visitor.ID;
                            notification.Status = NotificationStatus.New;
                            this.OverdueVisitorsNotificationsService.CreateOverdueVisitorNotification(notification);
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Removes any notification of the deleted visitor, whatever the out time. Returns true
        /// when one was removed.
        /// </summary>
        public bool CheckForVisitorDeleted(Person visitor)
        {
            if (!this.ConfigurationService.Configuration.Notifications.NotifyOverdueVisitors)
            {
                return false;
            }

            LogManager.LogTechnical("Started checking for visitor deleted. System=" + visitor.IDSystem + " ID=" + visitor.ID);

            OverdueVisitorNotification notification = this.OverdueVisitorsNotificationsService.GetOverdueVisitorNotificationByIDVisitor(visitor.IDSystem, visitor.ID);
            if (notification != null)
            {
                this.OverdueVisitorsNotificationsService.DeleteOverdueVisitorNotification(notification);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Applies the same rule as CheckForVisitorActivated when a visitor is first saved. A set
        /// out time in the past adds a notification if none exists.
        /// </summary>
        public bool CheckForVisitorCreated(Person visitor)
        {
            if (!this.ConfigurationService.Configuration.Notifications.NotifyOverdueVisitors)
            {
                return false;
            }

            LogManager.LogTechnical("Started checking for visitor created. System=" + visitor.IDSystem + " ID=" + visitor.ID);

            DateTime timeNow = DateTime.Now;
            if (visitor.VisitorOutDateTime != null)
            {
                if (visitor.VisitorOutDateTime.Value != DateTime.MinValue)
                {
                    if (visitor.VisitorOutDateTime < timeNow)
                    {
                        OverdueVisitorNotification notification = this.OverdueVisitorsNotificationsService.GetOverdueVisitorNotificationByIDVisitor(visitor.IDSystem, visitor.ID);
                        if (notification == null)
                        {
                            notification = new OverdueVisitorNotification();
                            notification.IDSystem = visitor.IDSystem;
                            notification.ID = visitor.ID;
                            notification.Status = NotificationStatus.New;
                            this.OverdueVisitorsNotificationsService.CreateOverdueVisitorNotification(notification);
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Brings the notification in line with an edited visitor. An out time that is set and past
        /// adds a notification if one is missing. An out time of now or later, or no out time at
        /// all, removes an existing one. For example, moving the out time from 09:00 to tomorrow
        /// while a notification exists returns RemovedNotification.
        /// </summary>
        public EntityUpdateNotificationResult CheckForVisitorUpdated(Person visitor)
        {
            if (!this.ConfigurationService.Configuration.Notifications.NotifyOverdueVisitors)
            {
                return EntityUpdateNotificationResult.None;
            }

            // Returns before any lookup, so editing an Inactive visitor neither adds nor removes a
            // notification here.
            if (visitor.Status == PersonStatus.Inactive)
            {
                return EntityUpdateNotificationResult.None;
            }

            LogManager.LogTechnical("Started checking for visitor updated. System=" + visitor.IDSystem + " ID=" + visitor.ID);

            DateTime timeNow = DateTime.Now;
            if (visitor.VisitorOutDateTime != null && visitor.VisitorOutDateTime.Value != DateTime.MinValue)
            {
                if (visitor.VisitorOutDateTime < timeNow)
                {
                    OverdueVisitorNotification notification = this.OverdueVisitorsNotificationsService.GetOverdueVisitorNotificationByIDVisitor(visitor.IDSystem, visitor.ID);
                    if (notification == null)
                    {
                        notification = new OverdueVisitorNotification();
                        notification.IDSystem = visitor.IDSystem;
                        notification.ID = visitor.ID;
                        notification.Status = NotificationStatus.New;
                        this.OverdueVisitorsNotificationsService.CreateOverdueVisitorNotification(notification);
                        return EntityUpdateNotificationResult.AddedNotification;
                    }
                }
                else
                {
                    OverdueVisitorNotification notification = this.OverdueVisitorsNotificationsService.GetOverdueVisitorNotificationByIDVisitor(visitor.IDSystem, visitor.ID);
                    if (notification != null)
                    {
                        this.OverdueVisitorsNotificationsService.DeleteOverdueVisitorNotification(notification);
                        return EntityUpdateNotificationResult.RemovedNotification;
                    }
                }
            }
            else
            {
                OverdueVisitorNotification notification = this.OverdueVisitorsNotificationsService.GetOverdueVisitorNotificationByIDVisitor(visitor.IDSystem, visitor.ID);
                if (notification != null)
                {
                    this.OverdueVisitorsNotificationsService.DeleteOverdueVisitorNotification(notification);
                    return EntityUpdateNotificationResult.RemovedNotification;
                }
            }

            return EntityUpdateNotificationResult.None;
        }

        /// <summary>
        /// Looks up by the visitor's own system ID and ID. Returns true when a notification is
        /// stored for that pair.
        /// </summary>
        private bool CheckIfNotificationForVisitorExists(Person visitor)
        {
            OverdueVisitorNotification notification = this.OverdueVisitorsNotificationsService.GetOverdueVisitorNotificationByIDVisitor(visitor.IDSystem, visitor.ID);
            var exists = notification != null;
            return exists;
        }
    }
}
