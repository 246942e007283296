/*
 * Drives the program's actions, view models and services in demo mode and checks what they stored,
 * what they announced through IMessageManager and what they left in result parameters. For every
 * test the constructor registers managers, demo managers, demo transceivers, services and actions,
 * then sets current system 1 with seeded ID and number counters; the numbers asserted later come
 * from those seeds. Calls that end in a WPF dialog are wrapped in Record.Exception so the work
 * done before the dialog can still be checked, and steps behind WPF views are run directly by
 * reflection. Subscriptions made through Received must come before the action under test.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using ClosedXML.Excel;
using ElvoTor.Actions;
using ElvoTor.Actions.Interfaces;
using ElvoTor.AppFlow;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.SubModel.Configuration;
using ElvoTor.DataModel.SubModel.Configuration.Sub;
using ElvoTor.DataModel.SubModel.Cylinders;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Managers.Reports;
using ElvoTor.Managers.Reports.DataModel;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Messages.CKeys;
using ElvoTor.Messages.HandIns;
using ElvoTor.Messages.HandOuts;
using ElvoTor.Messages.Notifications;
using ElvoTor.Parameters.Cards;
using ElvoTor.Parameters.Jobs;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Configuration;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lockchart;
using ElvoTor.Types.Notifications;
using ElvoTor.Types.User;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;
using ElvoTor.ViewModels.Fragments.Lockchart;
using ElvoTor.ViewModels.Views.Jobs;
using ElvoTor.ViewModels.Views.Persons;
using Xunit;

namespace ElvoTor.Tests
{
    /// <summary>
    /// The jobs of persons, C-Keys, settings and text templates through their actions, and the
    /// cylinder jobs of the job list, in demo mode. Their closing message dialogs need WPF, so the
    /// jobs are checked by what they stored and announced before the dialog.
    /// </summary>
    [Collection("ServiceLocator")]
    public class JobsTests
    {
        /// <summary>
        /// The ID of the current system set below, and of every person, user and counter record the
        /// tests create.
        /// </summary>
        private const int IDSystem = 1;

        public JobsTests()
        {
            // Runs for every test, as xUnit builds a new instance per test; everything resolved
            // through Get afterwards comes from these registrations.
            AppController appController = new AppController();
            appController.RegisterManagers();
            appController.RegisterDemoModeManagers();
            appController.RegisterDemoModeTransceivers();
            appController.RegisterServices();
            appController.RegisterActions();

            ProgramContext.Current.System.CurrentSystem = new SystemData() { ID = IDSystem, SystemNumber = "100200" };
            // NextIDPerson 20 is why the employee and the visitor created through their actions
            // both get ID 20.
            Get<ISystemCountersService>().SetDemoSystemCounters(new SystemCounters() { IDSystem = IDSystem, NextIDPerson = 20 });
            Get<ISystemCountersService>().DataLoaded = true;
            Get<IPersonsService>().DataLoaded = true;
            // As the demo data loader does: the counters are kept by the service.
            Get<ICountersService>().DataLoaded = true;
            // Numbering starts at employee 41 and visitor 7, and numbers already held are skipped:
            // the tests expect "MD42" once "MD41" is taken, and "V8" once "V7" is.
            Get<ICountersService>().CreateCounters(new Counters() { NextEmployeeNumber = 41, NextVisitorNumber = 7 });
        }

        private static T Get<T>()
        {
            // Resolved on every call from the current locator, so it follows this test's
            // registrations.
            return ServiceLocator.Current.GetService<T>();
        }

        /// <summary>
        /// Subscribes at once and returns the list the subscription fills, so it must be called
        /// before the action whose messages are counted.
        /// </summary>
        private static List<object> Received<T>() where T : Managers.Messages.DataModel.MessageBase
        {
            List<object> received = new List<object>();
            Get<IMessageManager>().Subscribe<T>(message => received.Add(message));
            return received;
        }

        private static Person NewPerson(int id, string number, PersonType type)
        {
            // The fixed ID bypasses the person counter, and LastName "Doe" is what the card test
            // expects to survive a refused save.
            Person person = new Person { IDSystem = IDSystem, ID = id, Number = number, Type = type, Status = PersonStatus.Active, LastName = "Doe" };
            // Stored straight through the service, so neither the numbering nor the checks of the
            // person actions apply.
            Get<IPersonsService>().CreatePerson(person);
            return person;
        }

        /// <summary>
        /// The demo start's lockchart with its key and cylinder nodes opened.
        /// </summary>
        private static ViewModelFragmentLockchart OpenDemoLockchart()
        {
            ViewModelFragmentLockchart lockchart = Get<IViewModelManager>().CreateViewModel<ViewModelFragmentLockchart>();
            // Opening both node sets shows the key groups and the cylinders as rows and columns,
            // which Click searches by name.
            lockchart.OpenCloseKeyNodesCommand.Execute(null);
            lockchart.OpenCloseCylinderNodesCommand.Execute(null);
            return lockchart;
        }

        private static void Click(ViewModelFragmentLockchart lockchart, KeyListItemAdapter key, string cylinderName, LockchartAccessSide half)
        {
            // Selecting a row and a column and then changing access on one side plans one cylinder
            // job per click in these tests; Single fails when no cylinder, or several, has the
            // name.
            lockchart.SelectedVerticalItem = key;
            lockchart.SelectedHorizontalItem = lockchart.HorizontalItems.Cast<CylinderListItemAdapter>().Single(item => item.Name == cylinderName);
            lockchart.ChangeAccessCommand.Execute(half);
        }

        private static ViewModelJobList OpenCylinderJobList()
        {
            ViewModelJobList jobList = Get<IViewModelManager>().CreateViewModel<ViewModelJobList>();
            // Switches the list to cylinder jobs before its items are read.
            jobList.JobCylinderListSelected = true;
            return jobList;
        }

        private static void RunAfterTheDialogs(string stepName, params object[] arguments)
        {
            // The PIN view and the progress view need WPF: the PIN typed is checked as the
            // authentication does after its view, then the step that the progress view runs.
            Assert.Equal(CLIQAPICKeyAuthenticationResult.Authenticated, Get<ICLIQAPI>().Authentication.AuthenticateCKey(CLIQAPIPDPort.SystemKey, new ProtectedString("000000")));
            // The step is a private instance method of JobActions invoked on the registered
            // IJobActions, which therefore has to be a JobActions; Record.Exception absorbs the
            // failure of the closing dialog.
            Record.Exception(() => typeof(JobActions).GetMethod(stepName, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Get<IJobActions>(), arguments));
        }

        [Fact]
        public void JobsPlannedOnTheLockchartAreSentToTheCKeyAndReceivedNotExecutedArePlannedAgain()
        {
            SystemData system = DemoModeTests.StartOnTheDemoData();
            ViewModelFragmentLockchart lockchart = OpenDemoLockchart();
            // Any electronic key that isn't a dynamic key.
            KeyListItemElectronicKeyAdapter key = lockchart.VerticalItems.OfType<KeyListItemElectronicKeyAdapter>().First(item => item.DeviceType != KeyDeviceType.DynamicKey);
            // A key-group change on side A and a single-key change on side B of one cylinder give
            // two jobs.
            Click(lockchart, lockchart.VerticalItems.OfType<KeyListItemKeyGroupAdapter>().Single(item => item.Name == "Staff"), "Main door", LockchartAccessSide.A);
            Click(lockchart, key, "Main door", LockchartAccessSide.B);
            ViewModelJobList jobList = OpenCylinderJobList();
            jobList.SelectAllCommand.Execute(null);
            ObservableCollection<Job> selected = new ObservableCollection<Job>(jobList.Items.Where(job => job.Selected));
            // Both planned jobs are in the cylinder job list, and both are selected.
            Assert.Equal(2, selected.Count);

            // The command's PIN view needs WPF; the send step is then run directly with the
            // selected jobs.
            Record.Exception(() => jobList.SendJobsCommand.Execute(null));
            RunAfterTheDialogs("FinishSendCylinderTasksToCKey", selected);

            Job[] jobs = Get<ICylinderJobsService>().GetCylinderJobsBySystem(system.ID).ToArray();
            Assert.Equal(2, jobs.Length);
            Assert.Contains(jobs, job => job.Reason == JobReason.AddKeyGroupPermission);
            // After sending, each job is Pending with its C-Key tasks attached, and the result
            // parameter counts both as sent.
            Assert.All(jobs, job => Assert.Equal(JobStatus.Pending, job.Status));
            Assert.All(jobs, job => Assert.NotEmpty(Get<ICKeyTasksService>().GetCKeyTasksByJob(job)));
            Assert.Equal(2, Get<IParameterManager>().GetParameter<SendJobsToCKeyResultParameter>().JobsSentToCKey);

            // The receive command also reaches a WPF view; its finishing step takes no arguments.
            Record.Exception(() => jobList.ReceiveJobsCommand.Execute(null));
            RunAfterTheDialogs("FinishReceiveCylinderTasksFromCKey");

            // Read back as not executed yet, the jobs go back to Planned to be sent again.
            jobs = OpenCylinderJobList().Items.ToArray();
            Assert.Equal(2, jobs.Length);
            Assert.All(jobs, job => Assert.Equal(JobStatus.Planned, job.Status));
            // The tasks are dropped, so the lookup gives null rather than an empty list.
            Assert.Null(Get<ICKeyTasksService>().GetCKeyTasksByJob(jobs[0]));
        }

        [Fact]
        public void SingleCylindersJobsPlannedOnSideAAndOnBothAreOneRowSentOnce()
        {
            SystemData system = DemoModeTests.StartOnTheDemoData();
            ViewModelFragmentLockchart lockchart = OpenDemoLockchart();
            // Side A of "Office" for a single key plans one job.
            Click(lockchart, lockchart.VerticalItems.OfType<KeyListItemElectronicKeyAdapter>().Single(item => item.Name == "Staff key 2"), "Office", LockchartAccessSide.A);
            // Marking the other staff key lost plans a job on both sides of the same cylinder.
            ViewsTests.MarkLostOnItsList(Get<IElectronicKeysService>().GetElectronicKeysBySystem(system.ID).Single(k => k.Name == "Staff key 1"));
            ObservableCollection<Job> planned = Get<ICylinderJobsService>().GetCylinderJobsBySystem(system.ID);
            Assert.Equal(new[] { LockchartAccessSide.A, LockchartAccessSide.Both }, planned.Where(job => job.Cylinder.Name == "Office").Select(job => job.CylinderSide).OrderBy(side => side).ToArray());
            // Counted before the job list is opened, to compare with what is sent.
            int plannedJobs = planned.Count;
            ViewModelJobList jobList = OpenCylinderJobList();
            jobList.SelectAllCommand.Execute(null);
            ObservableCollection<Job> selected = new ObservableCollection<Job>(jobList.Items.Where(job => job.Selected));

            // The two Office jobs show as one row that holds two tasks.
            Assert.Equal(2, selected.Single(job => job.Cylinder.Name == "Office").TaskQty);
            Record.Exception(() => jobList.SendJobsCommand.Execute(null));
            RunAfterTheDialogs("FinishSendCylinderTasksToCKey", selected);
            // The sent count equals the number of planned jobs, so each job in the merged row is
            // counted once.
            Assert.Equal(plannedJobs, Get<IParameterManager>().GetParameter<SendJobsToCKeyResultParameter>().JobsSentToCKey);
        }

        [Fact]
        public void JobThatDoesNotFitItsCylinderSidesListIsKeptBackAlsoAfterASideOfUnknownListSizes()
        {
            SystemData system = DemoModeTests.StartOnTheDemoData();
            ViewModelFragmentLockchart lockchart = OpenDemoLockchart();
            KeyListItemElectronicKeyAdapter key = lockchart.VerticalItems.OfType<KeyListItemElectronicKeyAdapter>().First(item => item.DeviceType != KeyDeviceType.DynamicKey);
            Click(lockchart, key, "Main door", LockchartAccessSide.B);
            // Side B first, then side A: two jobs on "Main door".
            Click(lockchart, key, "Main door", LockchartAccessSide.A);
            // Side A, checked first, has list sizes never read; side B's LOAK has no free slot left.
            Get<ICylindersService>().GetCylindersBySystem(system.ID).Single(c => c.Name == "Main door").ListSizesB = new CylinderListSizes(3, 10, 0, 0, 0, 0) { LOAKCurrentSize = 1 };
            ViewModelJobList jobList = OpenCylinderJobList();
            jobList.SelectAllCommand.Execute(null);
            ObservableCollection<Job> selected = new ObservableCollection<Job>(jobList.Items.Where(job => job.Selected));

            Record.Exception(() => jobList.SendJobsCommand.Execute(null));
            RunAfterTheDialogs("FinishSendCylinderTasksToCKey", selected);

            // One job is kept back for its LOAK list, and the side B job stays Planned for a later
            // send.
            Assert.Equal(1, Get<IParameterManager>().GetParameter<SendJobsToCKeyResultParameter>().JobsNotEnoughListSizeLOAK);
            Assert.Equal(JobStatus.Planned, Get<ICylinderJobsService>().GetCylinderJobsBySystem(system.ID).Single(job => job.CylinderSide == LockchartAccessSide.B).Status);
        }

        [Fact]
        public void CylinderDeletedWithAPlannedJobTakesItSoTheJobListReloadsWithoutIt()
        {
            SystemData system = DemoModeTests.StartOnTheDemoData();
            ViewModelFragmentLockchart lockchart = OpenDemoLockchart();
            KeyListItemElectronicKeyAdapter key = lockchart.VerticalItems.OfType<KeyListItemElectronicKeyAdapter>().First(item => item.DeviceType != KeyDeviceType.DynamicKey);
            Click(lockchart, key, "Main door", LockchartAccessSide.A);
            Click(lockchart, key, "Office", LockchartAccessSide.A);
            // One job on each of two cylinders.
            Assert.Equal(2, OpenCylinderJobList().Items.Count);

            // What the Cylinders tab's Delete runs once its question is answered.
            Get<ICylinderActions>().DeleteCylinder(lockchart.HorizontalItems.OfType<CylinderListItemCylinderGroupedAdapter>().Single(item => item.Name == "Office"), false, true);

            ViewModelJobList jobList = OpenCylinderJobList();
            jobList.SelectAllCommand.Execute(null);
            // Only the Main door job is left in the reloaded list.
            Assert.Equal("Main door", jobList.Items.Single(job => job.Selected).Cylinder.Name);
            // The transceiver also holds a single job, so the deletion reached the stored jobs and
            // not only the view.
            Assert.Single(Get<IJobsTransceiver>().GetCylinderJobsBySystem(system.ID));
        }

        [Fact]
        public void EmployeeCreatedWithATakenNumberGetsAFreeOneTheNextIDAndItsOverdueNotice()
        {
            Configuration configuration = new Configuration();
            // With overdue employees notified, an employee valid only until yesterday gets a
            // notice when created.
            configuration.Notifications.NotifyOverdueEmployees = true;
            Get<IConfigurationService>().UpdateConfiguration(configuration);
            // "E1" belongs to an employee, and "MD41", the next employee number, belongs to a
            // visitor.
            NewPerson(1, "E1", PersonType.Employee);
            NewPerson(2, "MD41", PersonType.Visitor);
            List<object> notified = Received<OverdueEmployeesNewNotificationsMessage>();
            // Neither ID nor system is set; "e1" differs from "E1" only in case, yet it counts as
            // taken.
            Person employee = new Person { Number = "e1", Type = PersonType.Employee, Status = PersonStatus.Active, LastName = "Roe", EmployeeValidDateTime = DateTime.Now.AddDays(-1) };

            // The closing information dialog needs WPF; the employee is stored before it.
            Record.Exception(() => Get<IEmployeeActions>().CreateEmployee(employee));

            // The taken number is replaced by the next free employee number: "MD41" is held, so
            // "MD42".
            Assert.Equal("MD42", employee.Number);
            // The ID comes from NextIDPerson 20, seeded in the constructor.
            Assert.Equal(20, employee.ID);
            Assert.Same(employee, Get<IPersonsService>().GetPersonByID(IDSystem, 20));
            Assert.Contains(employee, Get<IEmployeesService>().GetEmployeesBySystem(IDSystem));
            Assert.NotNull(Get<IOverdueEmployeesNotificationsService>().GetOverdueEmployeeNotificationByIDEmployee(IDSystem, 20));
            // One new-notice message for the overdue employee.
            Assert.Single(notified);
        }

        [Fact]
        public void EmployeeEditedOnItsCardIsSavedUnlessItsNumberIsAnothersOne()
        {
            NewPerson(1, "E1", PersonType.Employee);
            Person employee = NewPerson(2, "E2", PersonType.Employee);
            // The card reads the person it shows from this parameter, so the parameter must be
            // added before the view model is created.
            Get<IParameterManager>().AddParameter(new ShowCardParameter(employee));
            ViewModelPersonCard card = Get<IViewModelManager>().CreateViewModel<ViewModelPersonCard>("EmployeeCard");

            card.Person.LastName = "Poe";
            // "E1" is the other employee's number.
            card.Person.Number = "E1";
            // The refusal is told in a dialog, which needs WPF.
            Record.Exception(() => card.SaveCommand.Execute(null));
            // The refused save leaves the stored employee unchanged, so the card edits its own
            // copy until a save succeeds.
            Assert.Equal("Doe", employee.LastName);

            card.Person.Number = "E3";
            // A free number lets the save go through.
            card.SaveCommand.Execute(null);

            Assert.Equal("Poe", employee.LastName);
            // The stored object itself took the new name and the new number.
            Assert.Same(employee, Get<IPersonsService>().GetPersonByNumber(IDSystem, "E3"));
        }

        [Fact]
        public void EmployeeIsDeactivatedOnlyOnceItsUserIsNoLongerActiveAndItsOverdueNoticeGoes()
        {
            Configuration configuration = new Configuration();
            configuration.Notifications.NotifyOverdueEmployees = true;
            Get<IConfigurationService>().UpdateConfiguration(configuration);
            Get<IUsersService>().DataLoaded = true;
            // User 3 is active, so deactivating an employee linked to it is refused.
            Get<IUsersService>().AddDemoUser(new User { ID = 3, IDSystem = IDSystem, Name = "clerk", Role = UserRole.Approver, Status = UserStatus.Active });
            Person employee = NewPerson(1, "E1", PersonType.Employee);
            employee.IDUser = 3;
            employee.EmployeeValidDateTime = DateTime.Now.AddDays(-1);
            // Creates the overdue notice as the creation of an employee would.
            Get<IOverdueEmployeesNotificationsActions>().CheckForEmployeeCreated(employee);
            // DeactivateEmployee is reached through the concrete class, so the registered
            // IEmployeeActions must be an EmployeeActions.
            EmployeeActions actions = (EmployeeActions)Get<IEmployeeActions>();

            // The refusal and the closing information are dialogs, which need WPF.
            Record.Exception(() => actions.DeactivateEmployee(employee));
            // The refused deactivation leaves the notice in place.
            Assert.NotNull(Get<IOverdueEmployeesNotificationsService>().GetOverdueEmployeeNotificationByIDEmployee(IDSystem, 1));

            // Once the user is inactive, the same call deactivates the employee and its notice
            // goes.
            Get<IUsersService>().GetUserByID(IDSystem, 3).Status = UserStatus.Inactive;
            Record.Exception(() => actions.DeactivateEmployee(employee));

            Assert.Null(Get<IOverdueEmployeesNotificationsService>().GetOverdueEmployeeNotificationByIDEmployee(IDSystem, 1));
        }

        [Fact]
        public void OverdueKeysCheckGoesPastAHandedOutCKeyWithoutHandOutAndTellsOfTheNewNotice()
        {
            SystemData system = DemoModeTests.StartOnTheDemoData();
            // The demo configuration is changed rather than replaced, so its other settings are
            // kept.
            Configuration configuration = Get<IConfigurationService>().Configuration;
            configuration.Notifications.NotifyOverdueKeys = true;
            Get<IConfigurationService>().UpdateConfiguration(configuration);
            // A handed-out C-Key with no hand-out behind it; the check has to pass it without
            // stopping.
            Get<ICKeysService>().CreateCKey(new CKey { IDSystem = system.ID, ID = 40, Type = CKeyType.Normal, Status = CKeyStatus.HandedOut, CLIQGroup = 1, CLIQUID = 40 });
            List<object> told = Received<OverdueKeysNewNotificationsMessage>();

            Get<IOverdueKeysNotificationsActions>().CheckForOverdueKeys(system.ID);

            // One notice for the system, and one message announcing it.
            Assert.Single(Get<IOverdueKeysNotificationsService>().GetOverdueKeysNotificationsBySystem(system.ID));
            Assert.Single(told);
        }

        [Fact]
        public void VisitorCreatedWithoutNumberTakesTheNextFreeVisitorNumber()
        {
            // "V7", the next visitor number, is held by an employee, so visitor numbers skip
            // numbers of every person type.
            NewPerson(1, "V7", PersonType.Employee);
            List<object> created = Received<Messages.Visitors.VisitorCreatedMessage>();
            Person visitor = new Person { Type = PersonType.Visitor, Status = PersonStatus.Active, LastName = "Guest", VisitorInDateTime = DateTime.Now };

            Record.Exception(() => Get<IVisitorActions>().CreateVisitor(visitor));

            // Counter 7 is taken, so "V8"; the ID comes from NextIDPerson and the system from the
            // current system.
            Assert.Equal("V8", visitor.Number);
            Assert.Equal(20, visitor.ID);
            Assert.Equal(IDSystem, visitor.IDSystem);
            Assert.Contains(visitor, Get<IVisitorsService>().GetVisitorsBySystem(IDSystem));
        }

        [Fact]
        public void CKeyDisabledIsStoredDisabledAndTheSessionIsTold()
        {
            Get<ICKeysService>().DataLoaded = true;
            CKey cKey = new CKey { IDSystem = IDSystem, ID = 4, Type = CKeyType.Normal, Status = CKeyStatus.HandedOut, CLIQGroup = 1, CLIQUID = 4 };
            Get<ICKeysService>().CreateCKey(cKey);
            List<object> told = Received<AuthenticatedCKeyDisabledMessage>();

            Get<ICKeyActions>().DisableCKey(cKey);

            // Read back through the service, the stored key is disabled, and one message tells the
            // session.
            Assert.Equal(CKeyStatus.Disabled, Get<ICKeysService>().GetCKeyByID(IDSystem, 4).Status);
            Assert.Single(told);
        }

        [Fact]
        public void ConfigurationChangedThroughItsActionsIsWhatTheProgramReadsAndStores()
        {
            Configuration configuration = new Configuration();
            configuration.Notifications.NotifyOverdueVisitors = true;

            ((ConfigurationActions)Get<IConfigurationActions>()).UpdateConfiguration(configuration);

            // UpdateConfiguration was called on the concrete ConfigurationActions;
            // GetConfiguration hands back that same object, and the transceiver reports the
            // changed flag, so it was stored as well.
            Assert.Same(configuration, Get<IConfigurationActions>().GetConfiguration());
            Assert.True(Get<IConfigurationTransceiver>().GetConfiguration().Notifications.NotifyOverdueVisitors);
        }

        [Fact]
        public void UserConfigurationDeletedThroughItsActionsIsGoneForThatUserOnly()
        {
            IUserConfigurationService service = Get<IUserConfigurationService>();
            UserConfiguration kept = new UserConfiguration();
            // Configurations for users 3 and 4 of one system.
            service.UpdateUserConfiguration(IDSystem, 3, new UserConfiguration());
            service.UpdateUserConfiguration(IDSystem, 4, kept);

            Get<IUserConfigurationActions>().DeleteUserConfiguration(IDSystem, 3);

            // Deleting user 3's configuration leaves user 4's instance untouched.
            Assert.Null(service.GetUserConfiguration(IDSystem, 3));
            Assert.Same(kept, service.GetUserConfiguration(IDSystem, 4));
        }

        [Fact]
        public void HandInTextTemplateCreatedAndChangedIsStoredAndAnnouncedAsHandInOnly()
        {
            HandOutInTextTemplatesActions actions = (HandOutInTextTemplatesActions)Get<IHandOutInTextTemplatesActions>();
            // All three lists subscribe before the template is created.
            List<object> handIn = Received<HandInTextTemplateCreatedMessage>();
            List<object> handInChanged = Received<HandInTextTemplateChangedMessage>();
            List<object> handOut = Received<HandOutTextTemplateCreatedMessage>();
            HandOutInTextTemplate template = new HandOutInTextTemplate { Name = "Back", TemplateText = "Handed in.", TemplateType = HandOutInTextTemplateType.HandIn };

            actions.CreateHandOutInTextTemplate(template);
            template.TemplateText = "Returned.";
            // The same object is changed and updated, so no second template is created.
            actions.UpdateHandOutInTextTemplate(template);

            HandOutInTextTemplate stored = Get<IHandOutInTextTemplatesService>().GetHandInTextTemplates().Single(t => t.Name == "Back");
            Assert.Equal("Returned.", stored.TemplateText);
            // A hand-in template is listed only among hand-in templates.
            Assert.DoesNotContain(Get<IHandOutInTextTemplatesService>().GetHandOutTextTemplates(), t => t.Name == "Back");
            Assert.Single(handIn);
            Assert.Single(handInChanged);
            // One created and one changed message for hand-in, and none for hand-out.
            Assert.Empty(handOut);
        }

        [Fact]
        public void BackupReminderIsRaisedOnceForEachSystemAtTheLastReminderTimePassed()
        {
            DateTime yesterday = DateTime.Today.AddDays(-1);
            Configuration configuration = new Configuration();
            configuration.Notifications.NotifyBackupReminders = true;
            // Reads by reflection the property of the reminder week named after yesterday's day,
            // e.g. "Tuesday" when today is Wednesday.
            ConfigurationBackupReminderDay day = (ConfigurationBackupReminderDay)typeof(ConfigurationBackupReminderWeek).GetProperty(yesterday.DayOfWeek.ToString()).GetValue(configuration.BackupReminders);
            day.Enabled = true;
            day.FromTime = new DateTime(2000, 1, 1, 9, 30, 0);
            Get<IConfigurationService>().UpdateConfiguration(configuration);
            Get<ISystemsService>().DataLoaded = true;
            // System 1 is created in the systems service, and the reminder is expected for it.
            Get<ISystemsService>().CreateSystemExtended(new SystemData { ID = IDSystem, SystemNumber = "100200" });
            List<object> notified = Received<BackupReminderNewNotificationsMessage>();

            // Run twice, yet only one message is expected; the reminder time that passed is stored
            // as the last generated one, as asserted below.
            Get<IBackupRemindersNotificationsActions>().CheckForBackupReminders();
            Get<IBackupRemindersNotificationsActions>().CheckForBackupReminders();

            BackupReminderNotification reminder = Get<IBackupReminderNotificationsService>().GetBackupReminderNotificationByID(IDSystem);
            // Only the time of day set above counts: with today Wednesday, the reminder is Tuesday
            // 00:00 plus 9.5 hours, Tuesday 09:30, and it is still New.
            Assert.Equal(yesterday.AddHours(9.5), reminder.ReminderDateTime);
            Assert.Equal(NotificationStatus.New, reminder.Status);
            Assert.Equal(yesterday.AddHours(9.5), Get<IConfigurationService>().Configuration.Notifications.LastBackupRemindersGeneratedDateTime);
            Assert.Single(notified);
        }

        [Fact]
        public void ReportSavedAsExcelHoldsTitleHeadersAndRowsOfItsTables()
        {
            // A new GUID names the file, so runs don't share a path.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            Person person = new Person { ID = 4, LastName = "Lane", Number = "E4" };

            // One table: title "Persons", second line "All", columns Number then LastName; the
            // true flag shows below as landscape.
            ReportRenderer.SaveExcel(new List<ReportTable> { new ReportTable("Persons", "All", new[] { person }, "Number", "LastName") }, true, path);

            using (XLWorkbook workbook = new XLWorkbook(path))
            {
                IXLWorksheet sheet = workbook.Worksheet(1);
                // Title in row 1, second line in row 2, headers in row 3, first data row in row 4,
                // with columns in the order given; ClosedXML counts worksheets, rows and columns
                // from 1.
                Assert.Equal("Persons", sheet.Cell(1, 1).GetString());
                Assert.Equal("All", sheet.Cell(2, 1).GetString());
                Assert.Equal("LastName", sheet.Cell(3, 2).GetString());
                Assert.Equal("E4", sheet.Cell(4, 1).GetString());
                Assert.Equal("Lane", sheet.Cell(4, 2).GetString());
                Assert.Equal(XLPageOrientation.Landscape, sheet.PageSetup.PageOrientation);
            }
        }
    }
}
