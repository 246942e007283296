/*
 * Drives the employee workflows behind the UI: opening the employee context menu and card dialogs,
 * then creating, deleting, deactivating and reactivating a person record of employee type. Each
 * workflow looks up its services through ServiceLocator.Current, checks preconditions, and asks
 * the user through MessageDialogManager. It then writes through the employee, user and counter
 * services, notifies overdue-employee handling, and records a business log entry. Failures inside
 * the try blocks are logged and turned into an error dialog rather than rethrown.
 */
using System;
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.Managers.Logs.Generators.CustomIdentity;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Employees;
using ElvoTor.Managers.Logs.LogBusinessMessages.Persons;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Services.Interfaces;
using ServiceLocator = ElvoTor.Utils.DependencyInjection.ServiceLocator;

namespace ElvoTor.Actions
{
    /// <summary>
    /// The loggers, dialog, view, parameter, message and language managers used below come from
    /// ActionsBase, as this class declares none of them.
    /// </summary>
    public class EmployeeActions : ElvoTor.Actions.Base.ActionsBase, ElvoTor.Actions.Interfaces.IEmployeeActions
    {
        /// <summary>
        /// Holds no state of its own, so every method works only on the Person passed in and on the
        /// services it resolves per call.
        /// </summary>
        public EmployeeActions()
        {
        }

        public void ShowContextMenu()
        {
            LogManager.LogTechnical("Logger.LogMessage");
            ViewManager.ShowViewDialog<ElvoTor.Views.Persons.ViewContextMenuEmployee>("View");
        }

        public void ShowCard()
        {
            LogManager.LogTechnical("Logger.LogMessage");
            ViewManager.ShowViewDialog<ElvoTor.Views.Persons.ViewEmployeeCard>("View");
        }

        /// <summary>
        /// Opens the same card dialog as ShowCard, but first registers a fresh, unsaved employee as
        /// a parameter.
        /// </summary>
        public void ShowNewCard()
        {
            LogManager.LogTechnical("Logger.LogMessage");
            // The parameter is added before the dialog is shown so that it is already in place
            // when the card opens.
            ParameterManager.AddParameter(new ElvoTor.Parameters.Cards.ShowNewEmployeeCardParameter(this.CreateNewEmployee()));
            ViewManager.ShowViewDialog<ElvoTor.Views.Persons.ViewEmployeeCard>("View");
        }

        /// <summary>
        /// Persists a new employee: ensures a unique number, assigns system and ID, saves, then
        /// notifies and logs.
        /// </summary>
        public void CreateEmployee(ElvoTor.DataModel.Person employee)
        {
            try
            { 
                LogManager.LogTechnical("Logger.LogMessage");
                // A blank or null number gets a generated one; a number typed by the user is kept
                // unless another person already uses it.
                if (string.IsNullOrEmpty(employee.Number) == true)
                {
                    LogManager.LogTechnical("Logger.LogMessage");
                    ICountersService countersService = ServiceLocator.Current.GetService<ICountersService>();
                    LogManager.LogTechnical("Logger.LogMessage");
                    // The number is the fixed prefix followed by the next counter value, e.g.
                    // prefix "MD" and counter 17 give "MD17".
                    employee.Number = GetEmployeeNumberPrefix() + countersService.GetNextEmployeeNumber().ToString();

                    // Keeps drawing counter values until ExistsPersonNumber reports the number
                    // free in the current system, e.g. if "MD17" is taken the next draw might give
                    // "MD18"; the loop only ends once the counter yields an unused number.
                    while (ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IPersonsService>().ExistsPersonNumber(ElvoTor.Context.ProgramContext.Current.System.CurrentSystem.ID, employee.Number, employee.ID) == true)
                    {
                        employee.Number = GetEmployeeNumberPrefix() + countersService.GetNextEmployeeNumber().ToString();
                    }

                    LogManager.LogTechnical("Logger.LogMessage");
                    // Counters are written back only after the loop, so all values drawn during
                    // the retries are committed together.
                    countersService.UpdateCounters();
                    LogManager.LogTechnical("Logger.LogMessage");
                }
                else
                {
                    ICountersService countersService = ServiceLocator.Current.GetService<ICountersService>();
                    
                    // Only a clash replaces a user-supplied number, with the same
                    // prefix-plus-counter scheme as above.
                    while (ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IPersonsService>().ExistsPersonNumber(ElvoTor.Context.ProgramContext.Current.System.CurrentSystem.ID, employee.Number, employee.ID) == true)
                    {
                        employee.Number = GetEmployeeNumberPrefix() + countersService.GetNextEmployeeNumber().ToString();
                    }
                }

                LogManager.LogTechnical("Logger.LogMessage");
                // System and ID are set after the number is settled and before CreateEmployee, so
                // the saved record carries the current system's ID and a freshly drawn person ID.
                employee.IDSystem = ElvoTor.Context.ProgramContext.Current.System.CurrentSystem.ID;
                employee.ID = ServiceLocator.Current.GetService<ISystemCountersService>().GetNextIDPerson(ElvoTor.Context.ProgramContext.Current.System.CurrentSystem.ID);
                // The system counter state is updated before the employee is saved, so the ID just
                // taken is recorded even if the save then fails.
                ServiceLocator.Current.GetService<ISystemCountersService>().UpdateSystemCounters();
                ServiceLocator.Current.GetService<IEmployeesService>().CreateEmployee(employee);

                // A new overdue notification message is processed only when the overdue check
                // reports that this employee affects it.
                if(ServiceLocator.Current.GetService<IOverdueEmployeesNotificationsActions>().CheckForEmployeeCreated(employee) == true)
                {
                    MessageManager.Process(new ElvoTor.Messages.Notifications.OverdueEmployeesNewNotificationsMessage());
                }

                MessageDialogManager.ShowInformation(LanguageManager["KEY_NEW_EMPLOYEE_SUCCESFULLY_CREATED"]);

                // The business log identifies the employee by the custom identity from
                // EmployeeCustomIDGenerator, computed after the number and ID are final.
                LogManager.LogBusiness(new LogBusinessCreateEmployeeMessage(LogManager.GetCurrentUserInformation(), new LogBusinessCustomEntityIDInformation(new EmployeeCustomIDGenerator().GenerateCustomIdentity(employee)), ""));
                MessageManager.Send(new ElvoTor.Messages.Employees.EmployeeCreatedMessage(employee));
                LogManager.LogTechnical("Logger.LogMessage");
            }
            catch(Exception ex)
            {
                LogManager.LogException(ex);
                LogManager.LogTechnical("Logger.LogMessage");
                MessageDialogManager.ShowError(LanguageManager["KEY_ERROR_ADD_NEW_EMPLOYEE"]);
            }
        }

        /// <summary>
        /// Removes an employee after a chain of guard checks; each failed check shows its own
        /// message and returns before anything is changed.
        /// </summary>
        public void DeleteEmployee(ElvoTor.DataModel.Person employee)
        {
            try
            {
                LogManager.LogTechnical("Logger.LogMessage");
                ElvoTor.Services.Interfaces.IUsersService usersService = ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IUsersService>();
                
                // An IDUser of 0 means no linked user, so every user lookup in this method is
                // guarded by this test.
                if(employee.IDUser != 0)
                {
                    // Supervisor users block deletion, and this is checked before the confirmation
                    // question, so the user is never asked in that case.
                    if(usersService.GetUserByID(employee.IDSystem, employee.IDUser).Role == ElvoTor.Types.User.UserRole.Supervisor)
                    {
                        LogManager.LogTechnical("Logger.LogMessage");
                        MessageDialogManager.ShowInformation(LanguageManager["KEY_EMPLOYEE_USER_IS_SUPERVISOR_NO_DELETE"]);
                        return;
                    }
                }

                // Anything other than an explicit Yes cancels.
                if(MessageDialogManager.ShowQuestion_No_Yes(LanguageManager["KEY_CONFIRM_DELETE_EMPLOYEE"]) != ElvoTor.Managers.MessageDialogs.Types.MessageDialogButtonType.Yes)
                {
                    return;
                }

                // Already-inactive employees are reported and left alone, even after the user
                // confirmed.
                if(employee.Status == ElvoTor.DataModel.SubModel.Person.PersonStatus.Inactive)
                {
                    LogManager.LogTechnical("Logger.LogMessage");
                    MessageDialogManager.ShowInformation(LanguageManager["KEY_EMPLOYEE_ALREADY_INACTIVE"]);
                    return;
                }

                if(employee.IDUser != 0)
                {
                    if (usersService.GetUserByID(employee.IDSystem, employee.IDUser).Status == ElvoTor.Types.User.UserStatus.Inactive)
                    {
                        LogManager.LogTechnical("Logger.LogMessage");
                        MessageDialogManager.ShowInformation(LanguageManager["KEY_CANT_DELETE_EMPLOYEE_BECAUSE_USER_ALREADY_INACTIVE"]);
                        return;
                    }
                }

                LogManager.LogTechnical("Logger.LogMessage");
                // Deletion is refused while keys are held, matched by person ID, user ID and
                // system.
                if (ServiceLocator.Current.GetService<IKeysInPossessionListService>().HasKeysInPossession(employee.ID, employee.IDUser, employee.IDSystem) == true)
                {
                    LogManager.LogTechnical("Logger.LogMessage");
                    MessageDialogManager.ShowInformation(LanguageManager["KEY_ERROR_CANT_DELETE_EMPLOYEE_BECAUSE_OF_KEYS_IN_POSSESSION"]);
                    return;
                }

                bool removeUser = false;
                ElvoTor.Services.Interfaces.IEmployeesService employeesService = ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IEmployeesService>();
                
                LogManager.LogTechnical("Logger.LogMessage");
                // The employee is deleted before the overdue check and the user deletion; if a
                // later step throws, the employee deletion stays done.
                employeesService.DeleteEmployee(employee);
                LogManager.LogTechnical("Logger.LogMessage");

                // The overdue check runs after the delete, and its result is kept so the
                // notification message can be sent after the linked user is removed.
                bool overdueEmployeeRemove = ServiceLocator.Current.GetService<ElvoTor.Actions.Interfaces.IOverdueEmployeesNotificationsActions>().CheckForEmployeeDeleted(employee);

                if (employee.IDUser != 0)
                {
                    LogManager.LogTechnical("Logger.LogMessage");
                    LogManager.LogTechnical("Logger.LogMessage");
                    // The user is fetched again here rather than reused from the earlier checks.
                    var user = usersService.GetUserByID(employee.IDSystem, employee.IDUser);
                    usersService.DeleteUser(user);
                    LogManager.LogTechnical("Logger.LogMessage");

                    removeUser = true;
                }

                if (overdueEmployeeRemove == true)
                {
                    MessageManager.Process(new ElvoTor.Messages.Notifications.OverdueEmployeeNotificationDeletedMessage());
                }

                MessageDialogManager.ShowInformation(LanguageManager["KEY_EMPLOYEE_DELETED"]);

                // The users service is reset for the current system only when a linked user was
                // actually deleted.
                if(removeUser == true)
                {
                    usersService.Reset(ElvoTor.Context.ProgramContext.Current.System.CurrentSystem.ID);
                }

                LogManager.LogBusiness(new LogBusinessDeleteEmployeeMessage(LogManager.GetCurrentUserInformation(), new LogBusinessCustomEntityIDInformation(new EmployeeCustomIDGenerator().GenerateCustomIdentity(employee)), ""));
                
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                LogManager.LogTechnical("Logger.LogMessage");
                MessageDialogManager.ShowError(LanguageManager["KEY_ERROR_DELETE_EMPLOYEE"]);
            }
        }

        /// <summary>
        /// Sets an employee inactive; a linked user must not be a supervisor and must already be
        /// inactive, otherwise the method stops with a message.
        /// </summary>
        public void DeactivateEmployee(ElvoTor.DataModel.Person employee)
        {
            // The checks up to the try block run outside any exception handler, so a failing user
            // lookup there propagates to the caller.
            LogManager.LogTechnical("Logger.LogMessage");

            // Calling this on an inactive employee is a silent no-op.
            if(employee.Status == ElvoTor.DataModel.SubModel.Person.PersonStatus.Inactive)
            {
                LogManager.LogTechnical("Logger.LogMessage");
                return;
            }

            if(employee.IDUser != 0)
            {
                ElvoTor.DataModel.User user = ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IUsersService>().GetUserByID(employee.IDSystem, employee.IDUser);

                if (user.Role == ElvoTor.Types.User.UserRole.Supervisor)
                {
                    LogManager.LogTechnical("Logger.LogMessage");
                    MessageDialogManager.ShowInformation(LanguageManager["KEY_EMPLOYEE_USER_IS_SUPERVISOR_NO_DEACTIVATE"]);
                    return;
                }

                // Deactivation requires the linked user to be deactivated first; an active user
                // stops the process here.
                if(user.Status == ElvoTor.Types.User.UserStatus.Active)
                {
                    LogManager.LogTechnical("Logger.LogMessage");
                    MessageDialogManager.ShowInformation(LanguageManager["KEY_CANT_DEACTIVATE_EMPLOYEE_BECAUSE_USER_STILL_ACTIVE"]);
                    return;
                }
            }

            // These two hold what the catch block needs to put the user's status back; None marks
            // that no user status was changed yet.
            ElvoTor.DataModel.User employeeUser = null;
            ElvoTor.Types.User.UserStatus oldPersonsUserStatus = ElvoTor.Types.User.UserStatus.None;

            try
            {
                // Wissel de status van active naar inactive, en zorg dat dit doorgevoerd wordt in de database.
                employee.Status = ElvoTor.DataModel.SubModel.Person.PersonStatus.Inactive;
                LogManager.LogTechnical("Logger.LogMessage");
                ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IEmployeesService>().UpdateEmployee(employee);

                // The overdue check is evaluated right after the employee update, and its result
                // is acted on after the user update.
                bool overdueUserRemove = ServiceLocator.Current.GetService<ElvoTor.Actions.Interfaces.IOverdueEmployeesNotificationsActions>().CheckForEmployeeDeactivated(employee);

                // Tevens nemen we de aanliggende gebruiker van deze persoon mee, en zorg dan ook dat deze inactief wordt gemaakt;
                if (employee.IDUser != 0)
                {
                    ElvoTor.Services.Interfaces.IUsersService usersService = ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IUsersService>();
                    employeeUser = usersService.GetUserByID(employee.IDSystem, employee.IDUser);
                    // The previous status is saved before overwriting so the catch block can
                    // restore it.
                    oldPersonsUserStatus = employeeUser.Status;
                    employeeUser.Status = ElvoTor.Types.User.UserStatus.Inactive;
                    usersService.UpdateUser(employeeUser);
                }

                LogManager.LogTechnical("Logger.LogMessage");
                if (overdueUserRemove == true)
                {
                    MessageManager.Process(new ElvoTor.Messages.Notifications.OverdueEmployeeNotificationDeletedMessage());
                }
                MessageDialogManager.ShowInformation(LanguageManager["KEY_EMPLOYEE_DEACTIVATED"]);

                LogManager.LogBusiness(new LogBusinessEditPersonMessage(LogManager.GetCurrentUserInformation(), new LogBusinessCustomEntityIDInformation(new EmployeeCustomIDGenerator().GenerateCustomIdentity(employee)), "", LogBusinessEntityType.Visitor, LogBusinessAction.Deactivate));
            }
            catch (Exception ex)
            {
                // On failure the in-memory person goes back to Active and, if a user status was
                // captured, the user object gets its old status; no update call is repeated, so
                // whatever was already written by the services stays as written.
                employee.Status = PersonStatus.Active;

                if(employeeUser != null)
                {
                    if(oldPersonsUserStatus != ElvoTor.Types.User.UserStatus.None)
                    {
                        employeeUser.Status = oldPersonsUserStatus;
                    }
                }

                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager["KEY_ERROR_DEACTIVATE_EMPLOYEE"]);
            }
        }

        /// <summary>
        /// Sets an inactive employee back to active; the linked user's status is not touched here.
        /// </summary>
        public void ActivateEmployee(ElvoTor.DataModel.Person employee)
        {
            LogManager.LogTechnical("Logger.LogMessage");
            // An already-active employee is a silent no-op.
            if (employee.Status == ElvoTor.DataModel.SubModel.Person.PersonStatus.Active)
            {
                LogManager.LogTechnical("Logger.LogMessage");
                return;
            }
            
            try
            {
                // Wissel de status van Inactive naar Active, en zorg dat dit doorgevoerd wordt in de database.
                employee.Status = ElvoTor.DataModel.SubModel.Person.PersonStatus.Active;
                LogManager.LogTechnical("Logger.LogMessage");
                ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IEmployeesService>().UpdateEmployee(employee);

                // A new overdue notification message is processed only when the overdue check
                // reports that the reactivation affects it.
                if (ServiceLocator.Current.GetService<ElvoTor.Actions.Interfaces.IOverdueEmployeesNotificationsActions>().CheckForEmployeeActivated(employee) == true)
                {
                    MessageManager.Process(new ElvoTor.Messages.Notifications.OverdueEmployeesNewNotificationsMessage());
                }

                LogManager.LogTechnical("Logger.LogMessage");

                MessageDialogManager.ShowInformation(LanguageManager["KEY_EMPLOYEE_ACQUIRED"]);
                LogManager.LogBusiness(new LogBusinessEditPersonMessage(LogManager.GetCurrentUserInformation(), new LogBusinessCustomEntityIDInformation(new EmployeeCustomIDGenerator().GenerateCustomIdentity(employee)), "", LogBusinessEntityType.Visitor, LogBusinessAction.Activate));
            }
            catch (Exception ex)
            {
                // On failure only the in-memory status is set back to Inactive before the error is
                // logged and shown.
                employee.Status = PersonStatus.Inactive;
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager["KEY_ERROR_DEACTIVATE_EMPLOYEE"]);
            }
        }

        /// <summary>
        /// Constant prefix placed in front of every generated employee number in CreateEmployee.
        /// </summary>
        private string GetEmployeeNumberPrefix()
        {
            return "MD";
        }

        /// <summary>
        /// Builds the unsaved default employee used by ShowNewCard: employee type, active, created
        /// now, with no number or ID yet, so CreateEmployee will generate both.
        /// </summary>
        private ElvoTor.DataModel.Person CreateNewEmployee()
        {
            ElvoTor.DataModel.Person person = new ElvoTor.DataModel.Person();

            person.Type = ElvoTor.DataModel.SubModel.Person.PersonType.Employee;
            person.Status = ElvoTor.DataModel.SubModel.Person.PersonStatus.Active;
            person.CreationDateTime = DateTime.Now;
            // The validity end is derived from the creation time just set, so both are based on
            // the same instant.
            person.EmployeeValidDateTime = new ElvoTor.Utils.DateAndTimes.EmployeeValidityUtils().GetFinalEmployeeValidityDateTime(person.CreationDateTime.Value);

            return person;
        }  
    }
}
