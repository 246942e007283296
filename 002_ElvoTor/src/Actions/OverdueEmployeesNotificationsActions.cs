/*
 * Keeps one overdue-employee notice per employee in step with the employees. The full scan and the
 * create and activate checks add a notice for an active employee whose validity end has passed,
 * and the deactivate and delete checks remove it. Services are fetched lazily from the service
 * locator and cached on this instance. The configuration switch is read on every call, and only
 * the full scan announces new notices, with one message after its loop.
 */
using System;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.Messages.Notifications;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Notifications;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Raises and clears overdue-employee notices: an active employee whose validity has ended is
    /// overdue. Every public entry point returns early and changes nothing while
    /// NotifyOverdueEmployees is off in the configuration.
    /// </summary>
    public class OverdueEmployeesNotificationsActions : ActionsBase, IOverdueEmployeesNotificationsActions
    {
        /// <summary>
        /// Null until first use; the getter then fetches the service from the locator and keeps it
        /// for the life of this instance.
        /// </summary>
        private IEmployeesService employeesService = null;
        private IEmployeesService EmployeesService
        {
            get
            {
                if (this.employeesService == null)
                {
                    this.employeesService = ServiceLocator.Current.GetService<IEmployeesService>();
                }
                return this.employeesService;
            }
        }

        private IOverdueEmployeesNotificationsService overdueEmployeesNotificationsService = null;
        private IOverdueEmployeesNotificationsService OverdueEmployeesNotificationsService
        {
            get
            {
                if (this.overdueEmployeesNotificationsService == null)
                {
                    this.overdueEmployeesNotificationsService = ServiceLocator.Current.GetService<IOverdueEmployeesNotificationsService>();
                }
                return this.overdueEmployeesNotificationsService;
            }
        }

        /// <summary>
        /// Same lazy pattern; every public method needs this service through
        /// NotifyOverdueEmployees.
        /// </summary>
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
        /// Evaluated on every access, so a configuration change takes effect on the next call
        /// without rebuilding this instance.
        /// </summary>
        private bool NotifyOverdueEmployees => this.ConfigurationService.Configuration.Notifications.NotifyOverdueEmployees;

        public void CheckForOverdueEmployees()
        {
            if (!this.NotifyOverdueEmployees)
            {
                return;
            }

            LogManager.LogTechnical("Starting to check for notifications about overdue employees");

            // Records whether at least one notice was created, so the message below goes out once
            // per scan and not once per employee. For example, five employees of whom two became
            // overdue give one message.
            bool addedNotifications = false;
            // Only the employees of the current system are scanned.
            var allEmployees = this.EmployeesService.GetEmployeesBySystem(ProgramContext.Current.System.CurrentSystem.ID);

            for (int i = 0, count = allEmployees.Count; i < count; i++)
            {
                if (this.CreateNotificationIfOverdue(allEmployees[i]))
                {
                    addedNotifications = true;
                }
            }

            if (addedNotifications)
            {
                MessageManager.Send<OverdueEmployeesNewNotificationsMessage>(new OverdueEmployeesNewNotificationsMessage());
            }

            LogManager.LogTechnical("Finished to check for notifications about overdue employees");
        }

        public bool CheckForEmployeeCreated(Person employee)
        {
            // The && short-circuits: with the switch off, no notice is looked up or created and
            // the result is false.
            return this.NotifyOverdueEmployees && this.CreateNotificationIfOverdue(employee);
        }

        public bool CheckForEmployeeActivated(Person employee)
        {
            return this.NotifyOverdueEmployees && this.CreateNotificationIfOverdue(employee);
        }

        public bool CheckForEmployeeDeactivated(Person employee)
        {
            // A notice is removed only if the employee is already Inactive; for any other status
            // the result is false and the notice stays.
            return this.NotifyOverdueEmployees && employee.Status == PersonStatus.Inactive && this.DeleteNotification(employee);
        }

        public bool CheckForEmployeeDeleted(Person employee)
        {
            // Unlike deactivation, deletion removes the notice whatever the employee's status.
            return this.NotifyOverdueEmployees && this.DeleteNotification(employee);
        }

        /// <summary>
        /// An active employee whose validity end is set and already past gets a notice, unless one
        /// exists. Returns true only when a notice was created.
        /// </summary>
        private bool CreateNotificationIfOverdue(Person employee)
        {
            // DateTime.MinValue counts as no end set, and an end equal to or later than
            // DateTime.Now is not overdue. Example: an Active employee valid until yesterday with
            // no notice passes every test and gets one; on the next scan the lookup finds it and
            // skips the employee.
            if (employee.Status == PersonStatus.Inactive
                || employee.EmployeeValidDateTime == null
                || employee.EmployeeValidDateTime.Value == DateTime.MinValue
                || employee.EmployeeValidDateTime.Value >= DateTime.Now
                || this.OverdueEmployeesNotificationsService.GetOverdueEmployeeNotificationByIDEmployee(employee.IDSystem, employee.ID) != null)
            {
                return false;
            }

            OverdueEmployeeNotification notification = new OverdueEmployeeNotification();
            notification.IDSystem = employee.IDSystem;
            // The notice carries the employee's system and ID, the same pair the lookups use.
            notification.ID = employee.ID;
            notification.Status = NotificationStatus.New;
            this.OverdueEmployeesNotificationsService.CreateOverdueEmployeeNotification(notification);
            return true;
        }

        /// <summary>
        /// Removes the employee's notice. Returns true when one was removed.
        /// </summary>
        private bool DeleteNotification(Person employee)
        {
            OverdueEmployeeNotification notification = this.OverdueEmployeesNotificationsService.GetOverdueEmployeeNotificationByIDEmployee(employee.IDSystem, employee.ID);
            // Returns false and leaves the store untouched when the employee has no notice.
            if (notification == null)
            {
                return false;
            }

            this.OverdueEmployeesNotificationsService.DeleteOverdueEmployeeNotification(notification);
            return true;
        }
    }
}
