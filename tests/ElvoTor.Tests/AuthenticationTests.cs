/*
 * Tests of login and session setup in demo mode, plus user rights, passwords, notifications and
 * log retention. The constructor registers the demo managers, transceivers, services and actions
 * in the shared service locator and makes system 1 current; most tests then mark services as
 * loaded, add data through them and call an action. StartOnDemoData instead writes a full backup
 * as the demo data file next to the executable, restarts in unlicensed login mode and runs the
 * test body while that file exists. ResetBackupParts runs around that restart so the backup parts
 * load into the services of the mode just registered.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using ElvoTor.Actions.Interfaces;
using ElvoTor.AppFlow;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.FileFormats.Backup.DataParts;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.FileFormats.Backup.DataParts.Sections;
using ElvoTor.FileFormats.Backup.Types;
using ElvoTor.Managers;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.Notifications.Interfaces;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Parameters.CKey;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Login;
using ElvoTor.Types.User;
using ElvoTor.Types.UserRights;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;
using ElvoTor.ViewModels.Views.CKeys;
using Xunit;

namespace ElvoTor.Tests
{
    /// <summary>
    /// Shares the xUnit collection with the other service-locator tests, so these never run
    /// alongside them and swap registrations mid-test.
    /// </summary>
    [Collection("ServiceLocator")]
    public class AuthenticationTests
    {
        private const int IDSystem = 1;

        /// <summary>
        /// Runs before each test, as xUnit creates a new instance per test; system 1 is made
        /// current, matching the IDSystem the helpers use.
        /// </summary>
        public AuthenticationTests()
        {
            AppController appController = new AppController();
            appController.RegisterManagers();
            appController.RegisterDemoModeManagers();
            appController.RegisterDemoModeTransceivers();
            appController.RegisterServices();
            appController.RegisterActions();
            ProgramContext.Current.System.CurrentSystem = new SystemData() { ID = IDSystem, SystemNumber = "100200" };
        }

        private static T Get<T>()
        {
            return ServiceLocator.Current.GetService<T>();
        }

        /// <summary>
        /// Adds a user to the demo users, as the demo data loader does.
        /// </summary>
        private static User DemoUser(int id, UserRole role)
        {
            User user = new User() { IDSystem = IDSystem, ID = id, Name = "User " + id, Role = role, Status = UserStatus.Active };
            // The service is marked loaded before the demo user is added, as each test does before
            // putting data into a service.
            Get<IUsersService>().DataLoaded = true;
            Get<IUsersService>().AddDemoUser(user);
            return user;
        }

        /// <summary>
        /// Starts as the program does without a licence, up to the login, on demo data of its own
        /// in the demo data file: a system with its supervisor, who holds the master C-Key, an
        /// employee with an electronic key, and a cylinder. A demo data file already there is put
        /// back afterwards.
        /// </summary>
        private static void StartOnDemoData(Action started)
        {
            // A full-backup context carrying its configuration data, to which one system is added.
            MBContext context = new MBContext() { BackupType = ManagerBackupType.Full };
            context.Data.Configuration.GetData(context);
            MBSectionSystem system = new MBSectionSystem();
            // Supervisor 1 points to C-Key 1 and that C-Key back to user 1, the pair the demo
            // login test expects to find as the session's key and user.
            system.Users.Users.Add(new MBSectionUser() { ID = 1, Name = "Supervisor", Role = (byte)UserRole.Supervisor, IDCKey = 1 });
            MBSectionCKey masterCKey = new MBSectionCKey();
            // Marking M1 and CLIQ UID 2 in the master C-Key group; the login test checks the
            // marking after authentication.
            masterCKey.GetData(context, new CKey() { ID = 1, IDUser = 1, Marking = "M1", Type = CKeyType.Master, Status = CKeyStatus.HandedOut, CLIQGroup = MasterCKeyGroup.Value, CLIQUID = 2 });
            system.CKeys.CKeys.Add(masterCKey);
            MBSectionPerson person = new MBSectionPerson();
            person.GetData(context, new Person() { ID = 3, FirstName = "Ada", LastName = "Lovelace", Type = PersonType.Employee });
            system.Persons.Persons.Add(person);
            MBSectionElectronicKey electronicKey = new MBSectionElectronicKey();
            // IDKeyHolder 3 ties electronic key 4 to the person with ID 3 above.
            electronicKey.GetData(context, new ElectronicKey() { ID = 4, Marking = "E4", IDKeyHolder = 3 });
            system.ElectronicKeys.ElectronicKeys.Add(electronicKey);
            system.Cylinders.Cylinders.Add(new MBSectionCylinder() { ID = 5, Name = "Main door" });
            context.Data.Systems.Systems.Add(system);

            // The demo data file sits in the executable's folder; an existing one is moved to a
            // .kept name so the test's file can take its place.
            string fileName = Path.Combine(Get<ILocationManager>().GetExeLocation(), "DemoData.fmb");
            string kept = fileName + ".kept";
            if (File.Exists(fileName))
                File.Move(fileName, kept);
            try
            {
                using (FileStream stream = File.Create(fileName))
                {
                    // Written as a full backup protected with the given string, and closed by the
                    // using block before the login mode is chosen.
                    context.WriteFullBackupContent(stream, new ProtectedString("demo"));
                }
                AppController appController = new AppController();
                // Unlicensed login mode; the backup parts' cached services are cleared right after
                // so that loading the demo data fills the services registered here.
                appController.RegisterLoginMode(false);
                ResetBackupParts();

                // Without a licence ChooseLoginMode picks demo mode, whose data comes from the
                // file just written; ConnectDatabase must then succeed too.
                Assert.True(appController.ChooseLoginMode());
                Assert.True(appController.ConnectDatabase());
                // The test body runs inside the try, so the demo data file still exists and the
                // finally block restores things even when an assert throws.
                started();
            }
            finally
            {
                // Cleared again so later tests do not reach services cached from this demo start;
                // then the test's file is removed and any kept file moved back.
                ResetBackupParts();
                File.Delete(fileName);
                if (File.Exists(kept))
                    File.Move(kept, fileName);
            }
        }

        /// <summary>
        /// The backup parts keep the services they resolve in static fields; they are made to
        /// resolve those of the mode registered now.
        /// </summary>
        private static void ResetBackupParts()
        {
            // Only static non-public fields declared on MBDataPart itself are found; each is set
            // to null, the null target being allowed because the fields are static.
            foreach (FieldInfo field in typeof(MBDataPart).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
            {
                field.SetValue(null, null);
            }
        }

        [Fact]
        public void DemoModeChosenWithoutALicenceLoadsTheDemoData()
        {
            StartOnDemoData(() =>
            {
                // Each service holds exactly what the backup put in: one system, whose single
                // person, master C-Key, electronic key E4 and cylinder are read back.
                SystemData system = Get<ISystemsService>().GetSystems().Single();
                Assert.Equal("Lovelace", Get<IPersonsService>().GetPersonsBySystem(system.ID).Single().LastName);
                Assert.Equal(CKeyType.Master, Get<ICKeysService>().GetCurrentMasterCKey(system.ID).Type);
                Assert.Equal("E4", Get<IElectronicKeysService>().GetElectronicKeysBySystem(system.ID).Single().Marking);
                Assert.Equal("Main door", Get<ICylindersService>().GetCylindersBySystem(system.ID).Single().Name);
            });
        }

        [Fact]
        public void DemoLoginAuthenticatesTheMasterCKeyAndSetsTheSessionOfItsUser()
        {
            StartOnDemoData(() =>
            {
                // The demo master C-Key counts as inserted in the system-key port; its PIN from
                // the demo context authenticates and another PIN is reported as invalid.
                Assert.True(Get<IAuthenticationActions>().IsMasterCKeyInserted(CLIQAPIPDPort.SystemKey));
                CLIQAPIElementIdentity identity = Get<ICLIQAPIActions>().GetElementIdentity(CLIQAPIPDPort.SystemKey);
                Assert.Equal(CLIQAPICKeyAuthenticationResult.Authenticated, Get<ICLIQAPI>().Authentication.AuthenticateCKey(CLIQAPIPDPort.SystemKey, new ProtectedString(ProgramContext.Current.Demo.CurrentCKeyPIN)));
                Assert.Equal(CLIQAPICKeyAuthenticationResult.InvalidPIN, Get<ICLIQAPI>().Authentication.AuthenticateCKey(CLIQAPIPDPort.SystemKey, new ProtectedString("999999")));

                // Logging in with the identity's MKS makes the loaded system current and sets
                // C-Key M1 and its holder, the supervisor, as the session's key and user.
                Get<IAuthenticationActions>().SetAuthenticationData(identity.MKS, identity);

                Assert.Same(Get<ISystemsService>().GetSystems().Single(), ProgramContext.Current.System.CurrentSystem);
                Assert.Equal("M1", ProgramContext.Current.Authentication.AuthenticatedCKey.Marking);
                Assert.Equal("Supervisor", ProgramContext.Current.Authentication.AuthenticatedUser.Name);
            });
        }

        [Fact]
        public void PINDialogShownAgainAfterAWrongPINOrPUKTakesTheValuesTypedSoACancelEndsTheJob()
        {
            IParameterManager parameters = Get<IParameterManager>();
            // The change and reset PIN jobs leave the values typed, then show the dialog again.
            parameters.AddParameter(new ChangeCKeyPINParameter(new ProtectedString("999999"), new ProtectedString("123456")));
            // Each view model is created right after its parameter is added; the asserts show both
            // parameters are gone afterwards and each view model holds the values of the parameter
            // added before it, with the new PIN copied into the confirmation.
            ViewModelChangeCKeyPIN change = Get<IViewModelManager>().CreateViewModel<ViewModelChangeCKeyPIN>();
            parameters.AddParameter(new ResetCKeyPINParameter(new ProtectedString("87654321"), new ProtectedString("654321")));
            ViewModelChangeCKeyPIN reset = Get<IViewModelManager>().CreateViewModel<ViewModelChangeCKeyPIN>();

            Assert.False(parameters.ExistsParameter<ChangeCKeyPINParameter>());
            Assert.False(parameters.ExistsParameter<ResetCKeyPINParameter>());
            Assert.Equal(new[] { "999999", "123456", "123456" }, new[] { change.CurrentPIN, change.NewPIN, change.ConfirmNewPIN });
            Assert.Equal(new[] { "87654321", "654321", "654321" }, new[] { reset.CurrentPIN, reset.NewPIN, reset.ConfirmNewPIN });
        }

        [Fact]
        public void DemoUserLogsInOnlyWithThePasswordSetForHim()
        {
            User user = DemoUser(2, UserRole.Approver);
            IUsersTransceiver usersTransceiver = Get<IUsersTransceiver>();
            // No password has been set yet, so the attempt fails.
            Assert.False(usersTransceiver.AuthenticateUserPassword(user, new ProtectedString("secret")));

            // The action confirms with a message dialog, which needs WPF; the password is set before.
            Record.Exception(() => Get<IUserActions>().SetUserPassword(user, new ProtectedString("secret")));

            // Only the exact string matches: a case change fails, and so does user 3, who was
            // given no password.
            Assert.True(usersTransceiver.AuthenticateUserPassword(user, new ProtectedString("secret")));
            Assert.False(usersTransceiver.AuthenticateUserPassword(user, new ProtectedString("Secret")));
            Assert.False(usersTransceiver.AuthenticateUserPassword(DemoUser(3, UserRole.Approver), new ProtectedString("secret")));
        }

        [Fact]
        public void CKeyLoginSetsTheSystemTheCKeyAndItsUserOfTheSession()
        {
            Get<ISystemsService>().DataLoaded = true;
            Get<ICKeysService>().DataLoaded = true;
            // A system created through the service with number 100200, the MKS the login below
            // passes.
            SystemData system = Get<ISystemsService>().CreateSystem(new SystemData() { SystemNumber = "100200" });
            ProgramContext.Current.System.CurrentSystem = system;
            User user = new User() { IDSystem = system.ID, ID = 5, Name = "Supervisor", Role = UserRole.Supervisor };
            Get<IUsersService>().DataLoaded = true;
            Get<IUsersService>().AddDemoUser(user);
            // Master C-Key of user 5 with CLIQ group 1 and UID 2; the identity below carries the
            // same group and UID.
            Get<ICKeysService>().CreateCKey(new CKey() { IDSystem = system.ID, IDUser = user.ID, Type = CKeyType.Master, CLIQGroup = 1, CLIQUID = 2 });

            Get<IAuthenticationActions>().SetAuthenticationData("100200", new CLIQAPIElementIdentity() { MKS = "100200", Group = 1, UID = 2 });

            // The session now holds the system with MKS 100200, the C-Key with UID 2 and user 5,
            // whose ID is that C-Key's IDUser, in C-Key login mode.
            Assert.Same(system, ProgramContext.Current.System.CurrentSystem);
            Assert.Equal(2, ProgramContext.Current.Authentication.AuthenticatedCKey.CLIQUID);
            Assert.Same(user, ProgramContext.Current.Authentication.AuthenticatedUser);
            Assert.Equal(LoginMode.CKey, ProgramContext.Current.LoginMode);
        }

        [Fact]
        public void UserWithoutStoredConfigurationGetsTheDefaultOneAtLogin()
        {
            Get<ISystemsService>().DataLoaded = true;
            Get<ICKeysService>().DataLoaded = true;
            SystemData system = Get<ISystemsService>().CreateSystem(new SystemData() { SystemNumber = "100200" });
            ProgramContext.Current.System.CurrentSystem = system;
            // Users 5 and 6 each get a normal C-Key whose CLIQ UID equals the user ID, so a login
            // with UID 6 is a login of user 6.
            foreach (int id in new[] { 5, 6 })
            {
                Get<IUsersService>().DataLoaded = true;
                Get<IUsersService>().AddDemoUser(new User() { IDSystem = system.ID, ID = id, Name = "User " + id, Role = UserRole.Supervisor });
                Get<ICKeysService>().CreateCKey(new CKey() { IDSystem = system.ID, IDUser = id, Type = CKeyType.Normal, CLIQGroup = 1, CLIQUID = id });
            }
            // Only user 5 gets a stored configuration, its zoom set to 7.
            UserConfiguration stored = new UserConfiguration();
            stored.Lockchart.ZoomValue = 7;
            Get<IUserConfigurationTransceiver>().CreateUserConfiguration(system.ID, 5, stored);

            Get<IAuthenticationActions>().SetAuthenticationData("100200", new CLIQAPIElementIdentity() { MKS = "100200", Group = 1, UID = 6 });

            // User 6 has none, so the active configuration has the default zoom and is the very
            // instance now stored for user 6.
            UserConfiguration created = Get<IUserConfigurationService>().UserConfiguration;
            Assert.Equal(new UserConfiguration().Lockchart.ZoomValue, created.Lockchart.ZoomValue);
            Assert.Same(created, Get<IUserConfigurationTransceiver>().GetUserConfiguration(system.ID, 6));

            Get<IAuthenticationActions>().SetAuthenticationData("100200", new CLIQAPIElementIdentity() { MKS = "100200", Group = 1, UID = 5 });

            // Logging in as user 5 afterwards switches to the stored instance itself.
            Assert.Same(stored, Get<IUserConfigurationService>().UserConfiguration);
        }

        [Fact]
        public void ApproverCKeyIsTheCKeyHandedOutToTheApproverUser()
        {
            Get<ICKeysService>().DataLoaded = true;
            // C-Key 7 is handed out; the approver, user 2, is linked to it through IDCKey, while
            // supervisor 1 holds no C-Key.
            CKey cKey = new CKey() { IDSystem = IDSystem, ID = 7, Type = CKeyType.Normal, Status = CKeyStatus.HandedOut };
            Get<ICKeysService>().CreateCKey(cKey);
            DemoUser(1, UserRole.Supervisor);
            User approver = DemoUser(2, UserRole.Approver);
            approver.IDCKey = cKey.ID;

            // The approver's C-Key comes back as the same instance that was created.
            Assert.Same(cKey, Get<IUserActions>().GetApproverCKey());
        }

        [Fact]
        public void SupervisorHoldsEveryRightAndOtherUsersOnlyThoseSetForThem()
        {
            User user = DemoUser(2, UserRole.Approver);
            IUserRightsActions userRightsActions = Get<IUserRightsActions>();

            // A supervisor passes the edit check for the job list with no rights stored.
            ProgramContext.Current.Authentication.AuthenticatedUser = DemoUser(1, UserRole.Supervisor);
            Assert.True(userRightsActions.CheckEditUserRight(UserRightItemType.JobList, false));

            ProgramContext.Current.Authentication.AuthenticatedUser = user;
            // The approver's session rights come from the users service; before any are set, even
            // viewing the job list is refused.
            ProgramContext.Current.Authentication.UserRights = Get<IUsersService>().GetUserRights(user.ID, user.Role);
            Assert.False(userRightsActions.CheckViewUserRight(UserRightItemType.JobList, false));

            UserRightItems rights = userRightsActions.GetUserRights(user);
            // Job list: only HideNoChecked is turned off; print key list: also ViewChecked. The
            // rights are stored and read into the session again before checking.
            rights.Items.Single(item => item.ItemType == UserRightItemType.JobList).HideNoChecked = false;
            UserRightItem printKeyList = rights.Items.Single(item => item.ItemType == UserRightItemType.PrintKeyList);
            printKeyList.HideNoChecked = false;
            printKeyList.ViewChecked = true;
            Get<IUsersService>().SetUserRights(user.ID, rights);
            ProgramContext.Current.Authentication.UserRights = Get<IUsersService>().GetUserRights(user.ID, user.Role);

            // Unhiding the job list alone is enough for its edit check; the print key list is
            // viewable but not editable, and the untouched SendJobsToCKey item fails the view
            // check.
            Assert.True(userRightsActions.CheckEditUserRight(UserRightItemType.JobList, false));
            Assert.True(userRightsActions.CheckViewUserRight(UserRightItemType.PrintKeyList, false));
            Assert.False(userRightsActions.CheckEditUserRight(UserRightItemType.PrintKeyList, false));
            Assert.False(userRightsActions.CheckViewUserRight(UserRightItemType.SendJobsToCKey, false));
        }

        [Fact]
        public void SystemDeletedFromTheDatabaseLeavesTheSystemList()
        {
            Get<ISystemsService>().DataLoaded = true;
            SystemData kept = Get<ISystemsService>().CreateSystem(new SystemData() { SystemNumber = "100200" });
            SystemData deleted = Get<ISystemsService>().CreateSystem(new SystemData() { SystemNumber = "300400" });

            // Deleting system 300400 leaves only the first system in the list and no system with
            // that number in the database.
            Get<ISystemsActions>().DeleteSystemFromDatabase(deleted.ID);

            Assert.Equal(new[] { kept }, Get<ISystemsService>().GetSystems().ToArray());
            Assert.False(Get<ISystemsService>().ExistsSystemInDatabaseBySystemNumber("300400"));
        }

        [Fact]
        public void NotificationsManagerCountsEnabledNotificationsAndTellsBindingsOfNewOnes()
        {
            Configuration configuration = new Configuration();
            configuration.Notifications.NotifyOverdueVisitors = true;
            Get<IConfigurationService>().UpdateConfiguration(configuration);
            INotificationsManager notificationsManager = Get<INotificationsManager>();
            // Every PropertyChanged name is recorded, so the test can show bindings were told of
            // AvailableNotifications.
            List<string> changed = new List<string>();
            ((INotifyPropertyChanged)notificationsManager).PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
            // Nothing is overdue yet.
            Assert.False(notificationsManager.AvailableNotifications);

            Get<IPersonsService>().DataLoaded = true;
            // Visitor V1 left an hour ago, so the next check finds one overdue visitor.
            Get<IPersonsService>().CreatePerson(new Person() { IDSystem = IDSystem, ID = 1, Number = "V1", Type = PersonType.Visitor, VisitorOutDateTime = DateTime.Now.AddHours(-1) });

            notificationsManager.CheckOverdueVisitors();

            Assert.True(notificationsManager.AvailableNotifications);
            Assert.Contains("AvailableNotifications", changed);
            Assert.Equal(1, notificationsManager.GetNotificationsSummary().HeaderNotificationSummaryItem.NotificationsQty);

            // With overdue-visitor notifications turned off, availability and the header count
            // drop to zero without another check.
            configuration.Notifications.NotifyOverdueVisitors = false;
            Get<IConfigurationService>().UpdateConfiguration(configuration);
            Assert.False(notificationsManager.AvailableNotifications);
            Assert.Equal(0, notificationsManager.GetNotificationsSummary().HeaderNotificationSummaryItem.NotificationsQty);
        }

        [Fact]
        public void ArchivalDeletesOnlyTheLogFilesOlderThanTheRetentionKeepsThem()
        {
            string logs = Get<ILocationManager>().GetLogsLocation();
            Directory.CreateDirectory(logs);
            // Log names start with their yyyyMMdd date: one 40 days old, one 5 days old, and with
            // different suffixes.
            string oldLog = Path.Combine(logs, DateTime.Today.AddDays(-40).ToString("yyyyMMdd") + "_Technical.log");
            string newLog = Path.Combine(logs, DateTime.Today.AddDays(-5).ToString("yyyyMMdd") + "_ElvoTor.log");
            File.WriteAllText(oldLog, "");
            File.WriteAllText(newLog, "");
            Configuration configuration = new Configuration();
            configuration.Retention.DaysToDeleteLogFiles = 30;
            Get<IConfigurationService>().UpdateConfiguration(configuration);
            // Cast to the concrete ArchivalManager to call DeleteOldLogFiles.
            ArchivalManager archivalManager = (ArchivalManager)Get<IArchivalManager>();

            // Automatic deletion is not enabled in this configuration, so even the 40-day file
            // survives.
            archivalManager.DeleteOldLogFiles();
            Assert.True(File.Exists(oldLog));

            configuration.Retention.AutomaticallyDeleteLogFiles = true;
            Get<IConfigurationService>().UpdateConfiguration(configuration);
            archivalManager.DeleteOldLogFiles();

            // Once enabled, with 30 days kept, the 40-day file goes and the 5-day file stays; the
            // test removes that one itself.
            Assert.False(File.Exists(oldLog));
            Assert.True(File.Exists(newLog));
            File.Delete(newLog);
        }
    }
}
