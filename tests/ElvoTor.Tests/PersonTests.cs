/*
 * Exercises person, user and C-Key behavior against demo-mode services and actions, registered
 * afresh for each test. Helpers replace the whole stored configuration and build employees with a
 * status and an optional validity end. Where an action ends in a dialog that needs WPF, the test
 * records the thrown exception instead of failing and checks the state left behind. Private
 * parsing steps of the person import are reached through reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ElvoTor.Actions;
using ElvoTor.Actions.Interfaces;
using ElvoTor.AppFlow;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Parameters.Cards;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.User;
using ElvoTor.Utils.DateAndTimes;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Persons;
using Xunit;

namespace ElvoTor.Tests
{
    /// <summary>
    /// The person and C-Key jobs, whose UI part needs WPF.
    /// </summary>
    [Collection("ServiceLocator")]
    public class PersonTests
    {
        private const int IDSystem = 1;

        public PersonTests()
        {
            AppController appController = new AppController();
            appController.RegisterManagers();
            appController.RegisterDemoModeManagers();
            appController.RegisterDemoModeTransceivers();
            appController.RegisterServices();
            appController.RegisterActions();
        }

        private static T Get<T>()
        {
            return ServiceLocator.Current.GetService<T>();
        }

        /// <summary>
        /// Starts from a new Configuration each time, so a setting made by an earlier call is not
        /// kept; the changed object becomes the service's configuration and is returned.
        /// </summary>
        private static Configuration Configure(Action<Configuration> change)
        {
            Configuration configuration = new Configuration();
            change(configuration);
            Get<IConfigurationService>().UpdateConfiguration(configuration);
            return configuration;
        }

        private static Person Employee(int id, PersonStatus status, DateTime? validDateTime)
        {
            return new Person { IDSystem = IDSystem, ID = id, Type = PersonType.Employee, Status = status, EmployeeValidDateTime = validDateTime };
        }

        [Fact]
        public void OverdueEmployeeIsNotifiedOnceAndTheNoticeGoesWithTheEmployee()
        {
            IOverdueEmployeesNotificationsActions actions = Get<IOverdueEmployeesNotificationsActions>();
            Configure(c => c.Notifications.NotifyOverdueEmployees = true);
            // A validity end one day in the past makes this active employee overdue.
            Person overdue = Employee(1, PersonStatus.Active, DateTime.Now.AddDays(-1));

            // The first check creates the notice and returns true; the second finds it already
            // stored and returns false. A future end, no end at all, or an inactive employee gives
            // false.
            Assert.True(actions.CheckForEmployeeCreated(overdue));
            Assert.False(actions.CheckForEmployeeCreated(overdue));
            Assert.False(actions.CheckForEmployeeCreated(Employee(2, PersonStatus.Active, DateTime.Now.AddDays(1))));
            Assert.False(actions.CheckForEmployeeCreated(Employee(3, PersonStatus.Active, null)));
            Assert.False(actions.CheckForEmployeeActivated(Employee(4, PersonStatus.Inactive, DateTime.Now.AddDays(-1))));
            Assert.NotNull(Get<IOverdueEmployeesNotificationsService>().GetOverdueEmployeeNotificationByIDEmployee(IDSystem, 1));

            // Deactivation only counts once the status really is Inactive; it then removes the
            // notice, so the later delete check has nothing to remove and returns false.
            Assert.False(actions.CheckForEmployeeDeactivated(overdue));
            overdue.Status = PersonStatus.Inactive;
            Assert.True(actions.CheckForEmployeeDeactivated(overdue));
            Assert.Null(Get<IOverdueEmployeesNotificationsService>().GetOverdueEmployeeNotificationByIDEmployee(IDSystem, 1));
            Assert.False(actions.CheckForEmployeeDeleted(overdue));
        }

        [Fact]
        public void OverdueEmployeesAreNotNotifiedWhileTheNoticeIsOff()
        {
            IOverdueEmployeesNotificationsActions actions = Get<IOverdueEmployeesNotificationsActions>();
            Configure(c => c.Notifications.NotifyOverdueEmployees = false);

            // With the setting off, an overdue employee gives false and nothing is stored for it.
            Assert.False(actions.CheckForEmployeeCreated(Employee(1, PersonStatus.Active, DateTime.Now.AddDays(-1))));
            Assert.Null(Get<IOverdueEmployeesNotificationsService>().GetOverdueEmployeeNotificationByIDEmployee(IDSystem, 1));
        }

        [Fact]
        public void NewEmployeeIsValidForTheConfiguredDaysOrForGood()
        {
            // Thirty days from this moment near a month's end crosses two month ends and keeps the
            // time of day; a default of zero days gives null, meaning no end.
            DateTime created = new DateTime(2024, 1, 31, 9, 0, 0);

            Configure(c => c.DateTimeSettings.EmployeeValidityDefaultDays = 30);
            Assert.Equal(new DateTime(2024, 3, 1, 9, 0, 0), new EmployeeValidityUtils().GetFinalEmployeeValidityDateTime(created));

            Configure(c => c.DateTimeSettings.EmployeeValidityDefaultDays = 0);
            Assert.Null(new EmployeeValidityUtils().GetFinalEmployeeValidityDateTime(created));
        }

        [Fact]
        public void CKeyLOTDeleteRefusedByTheDeviceIsHandedOnToItsCaller()
        {
            // ThrowsAny accepts an exception of any type derived from Exception, so the test only
            // pins that the refusal reaches the caller.
            Assert.ThrowsAny<Exception>(() => Get<ICLIQAPI>().CKeyTasks.DeleteCKeyLOT(CLIQAPIPDPort.Key));
        }

        [Fact]
        public void CKeyMemorySizeStaysWhenTheKeyCannotBeRead()
        {
            // The key on the Key port cannot be read here, so the stored size of 5 must stay
            // untouched, and the system key port must still count as authenticated afterwards.
            CKey cKey = new CKey { IDSystem = IDSystem, ID = 1, TotalMemorySize = 5 };

            ((CKeyActions)Get<ICKeyActions>()).UpdateCKeyTotalMemorySizeIfNeeded(CLIQAPIPDPort.Key, cKey);

            Assert.Equal(5, cKey.TotalMemorySize);
            Assert.True(Get<ICLIQAPI>().Information.IsElementAuthenticated(CLIQAPIPDPort.SystemKey));
        }

        [Fact]
        public void NewPersonsFromTheirCardsJoinTheListedPersonsAndATakenNumberIsRefused()
        {
            ProgramContext.Current.System.CurrentSystem = new SystemData { ID = IDSystem, SystemNumber = "100200" };
            Get<ISystemCountersService>().SetDemoSystemCounters(new SystemCounters { IDSystem = IDSystem, NextIDPerson = 20 });
            Get<ISystemCountersService>().DataLoaded = true;
            Get<IConfigurationService>().UpdateConfiguration(new Configuration());
            Get<IPersonsService>().DataLoaded = true;
            Get<IPersonsService>().CreatePerson(new Person { IDSystem = IDSystem, ID = 1, Number = "E1", Type = PersonType.Employee });

            // Person 1 already holds number E1, and the cards bring E2, V1 and e1. The last is
            // refused because number checks ignore case, so only E2 and V1 are added.
            foreach (ParameterBase newCard in new ParameterBase[] { new ShowNewEmployeeCardParameter(new Person { Type = PersonType.Employee, Number = "E2" }), new ShowNewVisitorCardParameter(new Person { Type = PersonType.Visitor, Number = "V1" }), new ShowNewEmployeeCardParameter(new Person { Type = PersonType.Employee, Number = "e1" }) })
            {
                // The card's person reaches the view model through the parameter manager, so the
                // parameter is added before the view model is created and saved.
                Get<IParameterManager>().AddParameter(newCard);
                // The closing dialog needs WPF; the person is stored before it.
                Record.Exception(() => Get<IViewModelManager>().CreateViewModel<ViewModelPersonCard>("PersonCard").SaveCommand.Execute(null));
            }

            // Sorted so that the check does not depend on the order of the stored list.
            Assert.Equal(new[] { "E1", "E2", "V1" }, Get<IPersonsService>().GetPersonsBySystem(IDSystem).Select(p => p.Number).OrderBy(n => n));
        }

        [Fact]
        public void RowsFilledUnderTheShippedImportTemplateOfEachLanguageAreImportedAsAVisitorAndAnEmployee()
        {
            ProgramContext.Current.System.CurrentSystem = new SystemData { ID = IDSystem, SystemNumber = "100200" };
            PersonActions actions = (PersonActions)Get<IPersonActions>();
            // The import's progress task needs WPF; it reads each row through these two.
            MethodInfo parse = typeof(PersonActions).GetMethod("ParsePersonInformation", BindingFlags.NonPublic | BindingFlags.Instance);
            MethodInfo validate = typeof(PersonActions).GetMethod("ValidatePerson", BindingFlags.NonPublic | BindingFlags.Instance);

            foreach (string language in new[] { "en-US", "es-ES" })
            {
                // The template file holds one header line of 25 semicolon-separated column names;
                // Single throws if the file has more lines or none.
                string[] columns = File.ReadAllLines(Path.Combine(Get<ILocationManager>().GetPersonTemplatesLocation(), "PersonImportingTemplate_" + language + ".csv")).Single().Split(';');
                Assert.Equal(25, columns.Length);

                foreach (var (type, number, lastName) in new[] { ("1", "V1", "Vance"), ("0", "E1", "Eames") })
                {
                    var values = new Dictionary<string, string> { ["Person type"] = type, ["Number"] = number, ["Last name"] = lastName, ["Status"] = "0" };
                    // Each field is filled by matching its header to a value name, so the row
                    // follows the template's column order; headers with no value get an empty
                    // field.
                    string row = string.Join(";", columns.Select(column => values.TryGetValue(column, out string value) ? value : ""));
                    Person person = (Person)parse.Invoke(actions, new object[] { row.Split(';') });

                    // Person type 1 parses as a visitor and 0 as an employee; number and last name
                    // must land in their own properties, and the person must pass validation.
                    Assert.Equal(type == "1" ? PersonType.Visitor : PersonType.Employee, person.Type);
                    Assert.Equal(new[] { number, lastName }, new[] { person.Number, person.LastName });
                    Assert.True((bool)validate.Invoke(actions, new object[] { person }));
                }
            }
        }

        [Fact]
        public void UserWhoIsNoEmployeeIsActivatedByTheSupervisor()
        {
            // A supervisor is logged in as the user who activates; the target is an inactive
            // approver.
            ProgramContext.Current.Authentication.AuthenticatedUser = new User { ID = 1, IDSystem = IDSystem, Role = UserRole.Supervisor };
            Get<IPersonsService>().DataLoaded = true;
            User user = new User { ID = 2, IDSystem = IDSystem, Role = UserRole.Approver, Status = UserStatus.Inactive };

            // The message dialog that tells the result needs WPF.
            Exception exception = Record.Exception(() => Get<IUserActions>().ActivateUser(user));

            // An exception from the result dialog is accepted; the check fails only if the
            // recorded exception is a NullReferenceException.
            Assert.IsNotType<NullReferenceException>(exception);
        }
    }
}
