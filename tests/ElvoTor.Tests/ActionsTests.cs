/*
 * Tests that register the full demo-mode set of managers, transceivers, services and actions in
 * the shared service locator, then drive action interfaces and check the state left in the
 * services. They cover overdue-visitor notifications, the switch to demo mode without a licence,
 * licence compatibility per login mode, and the event recorded when a mechanical key is created.
 * Each test resolves what it needs through Get, so it sees whatever the most recent registration
 * put in the locator.
 */
using System;
using ElvoTor.Actions.Interfaces;
using ElvoTor.AppFlow;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.License;
using ElvoTor.Managers.License.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Events;
using ElvoTor.Utils.DependencyInjection;
using Xunit;

namespace ElvoTor.Tests
{
    /// <summary>
    /// Classes in this xUnit collection do not run in parallel, which matters because they all
    /// change registrations in the one ServiceLocator.Current.
    /// </summary>
    [Collection("ServiceLocator")]
    public class ActionsTests
    {
        private const int IDSystem = 1;

        /// <summary>
        /// xUnit builds a new instance for every test, so this registration runs again before each
        /// one.
        /// </summary>
        public ActionsTests()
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
        /// A visitor of the test system; a null outDateTime means no departure time is set.
        /// </summary>
        private static Person Visitor(int id, DateTime? outDateTime)
        {
            return new Person() { IDSystem = IDSystem, ID = id, VisitorOutDateTime = outDateTime };
        }

        [Fact]
        public void OverdueVisitorIsNotifiedOnceWhenItsDepartureHasPassed()
        {
            IOverdueVisitorsNotificationsActions actions = Get<IOverdueVisitorsNotificationsActions>();
            Configuration configuration = new Configuration();
            configuration.Notifications.NotifyOverdueVisitors = true;
            Get<IConfigurationService>().UpdateConfiguration(configuration);

            // Visitor 1 left an hour ago, so the first check reports it; the same visitor again
            // gives false, as does visitor 2 due in an hour and visitor 3 with no departure time.
            Assert.True(actions.CheckForVisitorCreated(Visitor(1, DateTime.Now.AddHours(-1))));
            Assert.False(actions.CheckForVisitorCreated(Visitor(1, DateTime.Now.AddHours(-1))));
            Assert.False(actions.CheckForVisitorCreated(Visitor(2, DateTime.Now.AddHours(1))));
            Assert.False(actions.CheckForVisitorCreated(Visitor(3, null)));
            Assert.NotNull(Get<IOverdueVisitorsNotificationsService>().GetOverdueVisitorNotificationByIDVisitor(IDSystem, 1));

            // Deleting visitor 1 reports true and removes its notification.
            Assert.True(actions.CheckForVisitorDeleted(Visitor(1, null)));
            Assert.Null(Get<IOverdueVisitorsNotificationsService>().GetOverdueVisitorNotificationByIDVisitor(IDSystem, 1));
        }

        [Fact]
        public void WithoutLicenceTheProgramStartsInDemoMode()
        {
            // Registering the login mode without a licence leaves the DatabaseManager in place
            // until ChooseLoginMode swaps in the demo database, demo licence manager and demo
            // actions.
            AppController appController = new AppController();
            appController.RegisterLoginMode(false);
            Assert.IsType<DatabaseManager>(Get<IDatabaseManager>());

            Assert.True(appController.ChooseLoginMode());

            Assert.IsType<DatabaseDemoManager>(Get<IDatabaseManager>());
            Assert.IsType<DemoLicenseManager>(Get<ICLIQLicenseManager>());
            Assert.NotNull(Get<IDemoActions>());
            Assert.True(appController.ConnectDatabase());
        }

        [Fact]
        public void LicenceServesASystemOnlyWhereTheLicenceManagerLoadsIt()
        {
            AppController appController = new AppController();

            appController.RegisterLoginMode(false);
            // The same MKS string is incompatible when registered without a licence and compatible
            // once registered with one.
            Assert.False(Get<ILicenseActions>().IsCompatibleLicenseWithMKS("123456"));

            appController.RegisterLoginMode(true);
            Assert.True(Get<ILicenseActions>().IsCompatibleLicenseWithMKS("123456"));
        }

        [Fact]
        public void MechanicalKeyCreatedByAUserWithoutCKeyGetsItsCreationEvent()
        {
            // No authenticated C-Key, and the counter makes the next mechanical key ID 4, which
            // the asserts below look up.
            ProgramContext.Current.System.CurrentSystem = new SystemData() { ID = IDSystem, SystemNumber = "100200" };
            ProgramContext.Current.Authentication.AuthenticatedCKey = null;
            Get<ISystemCountersService>().SetDemoSystemCounters(new SystemCounters() { IDSystem = IDSystem, NextIDMechanicalKey = 4 });
            Get<ISystemCountersService>().DataLoaded = true;
            Get<IKeyLinesService>().DataLoaded = true;
            Get<IKeyLinesService>().CreateKeyLine(new KeyLine { ID = 1, IDSystem = IDSystem });
            Get<IMechanicalKeysService>().DataLoaded = true;
            Get<IEventsImportCreationService>().DataLoaded = true;

            // The message dialog needs WPF; the key and its event are stored before it.
            Record.Exception(() => Get<IMechanicalKeyActions>().CreateMechanicalKey(new MechanicalKey { IDSystem = IDSystem, IDKeyLine = 1, Name = "Spare" }));

            Assert.NotNull(Get<IMechanicalKeysService>().GetMechanicalKeyByID(IDSystem, 4));
            Assert.NotNull(Get<IEventsImportCreationService>().GetEventByID(IDSystem, EventElementType.MechanicalKey, 4));
        }
    }
}
