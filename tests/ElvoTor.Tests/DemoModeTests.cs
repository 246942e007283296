/*
 * Runs the program's demo-mode registrations and their in-memory transceivers through services,
 * actions, importers, backups and view models, then checks that what each step writes can be read
 * back. Each test gets a fresh registration and a system that the constructor makes current. Tests
 * that need the shipped demo data call StartOnTheDemoData instead, which logs in with the system
 * key port's C-Key. Steps that end in a WPF message or dialog are wrapped in Record.Exception so
 * their storing part still runs. Private steps are reached through reflection.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using ElvoTor.Actions;
using ElvoTor.Actions.Interfaces;
using ElvoTor.AppFlow;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.FileFormats.Backup;
using ElvoTor.FileFormats.Backup.DataParts;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.FileFormats.Backup.Types;
using ElvoTor.FileFormats.XML;
using ElvoTor.FileFormats.XML.AdapterUtils;
using ElvoTor.FileFormats.XML.Adapters;
using ElvoTor.FileFormats.XML.DataModel;
using ElvoTor.Managers.FileDialogs.Interfaces;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.Notifications.Interfaces;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Configuration;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lockchart;
using ElvoTor.Types.Systems;
using ElvoTor.Types.User;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.LazyFinders;
using ElvoTor.Utils.Lockchart.Base;
using ElvoTor.Utils.Security;
using ElvoTor.ViewModels.Fragments.Lockchart;
using ElvoTor.ViewModels.Views.General;
using Xunit;

namespace ElvoTor.Tests
{
    /// <summary>
    /// The jobs of the demo mode keep what they write: the demo transceivers hold it where the
    /// services don't. Each test starts the demo mode anew through AppController's registrations.
    /// </summary>
    [Collection("ServiceLocator")]
    public class DemoModeTests : IDisposable
    {
        /// <summary>
        /// The system each test starts with, ID 7. Actions that take no system ID, such as
        /// CreateEmployee, file their elements under it because the constructor makes it current,
        /// as the count of two employees in NewEmployeeGetsTheNextNumber shows. Tests that restart
        /// on the demo data or restore a backup look their system up anew.
        /// </summary>
        private SystemData _system;

        /// <summary>
        /// The registrations come first, so the systems service resolved here is this test's demo
        /// one.
        /// </summary>
        public DemoModeTests()
        {
            StartDemoMode();
            _system = new SystemData() { ID = 7, SystemNumber = "300400", CustomerName = "ACME" };
            Get<ISystemsService>().CreateSystemExtended(_system);
            ProgramContext.Current.System.CurrentSystem = _system;
        }

        public void Dispose()
        {
            // xUnit makes a new instance for each test and disposes it afterwards. Clearing the
            // static service references here keeps the next test from using services resolved from
            // this test's registrations.
            ForgetResolvedServices();
        }

        private static T Get<T>()
        {
            // Resolved on every call rather than kept, so after StartDemoMode in the middle of a
            // test the next Get reaches the new registrations.
            return ServiceLocator.Current.GetService<T>();
        }

        /// <summary>
        /// Registers the demo mode as the program does; the backup sections, the lazy finders and
        /// the lockchart transitions keep what they resolve in static fields, so they are made to
        /// resolve it again.
        /// </summary>
        internal static void StartDemoMode()
        {
            AppController appController = new AppController();
            appController.RegisterManagers();
            appController.RegisterDemoModeManagers();
            appController.RegisterDemoModeTransceivers();
            appController.RegisterServices();
            appController.RegisterActions();
            // Cleared after the registrations, so each listed type's next lookup resolves from
            // them and not from a previous start.
            ForgetResolvedServices();
        }

        internal static void ForgetResolvedServices()
        {
            foreach (Type type in new[] { typeof(MBDataPart), typeof(LockchartAccessesTransitionBase), typeof(CKeyLazyFinder), typeof(CylinderLazyFinder), typeof(ElectronicKeyLazyFinder),
                typeof(EmployeeLazyFinder), typeof(HandInLazyFinder), typeof(HandOutLazyFinder), typeof(KeyGroupLazyFinder), typeof(MechanicalKeyLazyFinder), typeof(PersonLazyFinder),
                typeof(RemotePDLazyFinder), typeof(UserLazyFinder) })
            {
                // Only non-public static fields whose declared type is an interface are nulled.
                // GetFields with these flags returns the static fields declared on the type
                // itself, not a base type's private ones, so base types such as MBDataPart and
                // LockchartAccessesTransitionBase are listed in their own right.
                foreach (FieldInfo field in type.GetFields(BindingFlags.NonPublic | BindingFlags.Static).Where(f => f.FieldType.IsInterface))
                {
                    // The target is null because the fields are static. The null value is what
                    // makes the owner resolve the service again on its next use.
                    field.SetValue(null, null);
                }
            }
        }

        /// <summary>
        /// Starts as the program does without a licence, on the demo data beside it, and logs in
        /// with the C-Key in the programming device's system key port, as the demo login does.
        /// </summary>
        internal static SystemData StartOnTheDemoData()
        {
            AppController appController = new AppController();
            appController.RegisterLoginMode(false);
            // Cleared straight after RegisterLoginMode, before anything resolves, so the login
            // below runs only on this start's services.
            ForgetResolvedServices();
            // Each step must return true. A false fails the test at that step instead of at a
            // later lookup on a missing system.
            Assert.True(appController.ChooseLoginMode());
            Assert.True(appController.ConnectDatabase());
            // The identity read from the system key port carries the MKS that
            // SetAuthenticationData is given. After it, the current system is the demo one,
            // numbered 1005 in the tests that check it.
            CLIQAPIElementIdentity identity = Get<ICLIQAPIActions>().GetElementIdentity(CLIQAPIPDPort.SystemKey);
            Get<IAuthenticationActions>().SetAuthenticationData(identity.MKS, identity);
            return ProgramContext.Current.System.CurrentSystem;
        }

        private Person NewEmployee(string lastName)
        {
            // The employee has no ID or number of its own. The tests read both back from this same
            // object after CreateEmployee.
            Person employee = new Person() { FirstName = "Ada", LastName = lastName, Type = PersonType.Employee, Status = PersonStatus.Active, CreationDateTime = new DateTime(2024, 3, 5) };
            // The success message needs WPF; the employee is stored before it.
            Record.Exception(() => Get<IEmployeeActions>().CreateEmployee(employee));
            return employee;
        }

        [Fact]
        public void NewEmployeeGetsTheNextNumber()
        {
            Person first = NewEmployee("Lovelace");
            Person second = NewEmployee("Byron");

            // Numbers count from MD1 in a new system: the first employee gets MD1 and the second
            // MD2, and both are stored under the constructor's system.
            Assert.Equal("MD1", first.Number);
            Assert.Equal("MD2", second.Number);
            Assert.Equal(2, Get<IPersonsService>().GetEmployeesBySystem(_system.ID).Count);
        }

        [Fact]
        public void SystemsAndControllerStayWhenTheSystemIsChanged()
        {
            // The system made by the constructor already has a controller, which this test renames
            // and saves.
            Controller controller = Get<IControllersService>().GetControllerBySystem(_system.ID);
            controller.Name = "Hall";
            Get<IControllersService>().UpdateController(controller);

            // As the change of system resets the systems; the controller is loaded anew.
            Get<ISystemsService>().Reset();
            Get<IControllersService>().Reset(_system.ID, true);

            // Single also checks that the reset neither duplicates nor loses the system held in
            // the demo transceivers.
            Assert.Equal("300400", Get<ISystemsService>().GetSystems().Single().SystemNumber);
            Assert.Equal("Hall", Get<IControllersService>().GetControllerBySystem(_system.ID).Name);
        }

        [Fact]
        public void PersonHoldingAKeyIsKeptFromDeletion()
        {
            Person holder = NewEmployee("Lovelace");
            Person other = NewEmployee("Byron");
            // The key line is made first because the mechanical key refers to it with IDKeyLine 1.
            // That key is handed out to the first person, and the C-Key belongs to user 4.
            Get<IKeyLinesService>().CreateKeyLine(new KeyLine() { IDSystem = _system.ID, ID = 1, Name = "Line" });
            Get<IMechanicalKeysService>().CreateMechanicalKey(new MechanicalKey() { IDSystem = _system.ID, ID = 1, IDKeyLine = 1, IDKeyHolder = holder.ID, Status = KeyStatus.HandedOut });
            Get<ICKeysService>().CreateCKey(new CKey() { IDSystem = _system.ID, ID = 1, IDUser = 4 });

            // The employee's deletion asks this before it deletes.
            Assert.True(Get<IKeysInPossessionListService>().HasKeysInPossession(holder.ID, 0, _system.ID));
            Assert.False(Get<IKeysInPossessionListService>().HasKeysInPossession(other.ID, 0, _system.ID));
            // The middle argument is a user ID. With 0 the second person holds nothing, but with
            // 4, the user the C-Key belongs to, the answer is true even for a person with no
            // mechanical key.
            Assert.True(Get<IKeysInPossessionListService>().HasKeysInPossession(other.ID, 4, _system.ID));
        }

        [Fact]
        public void ImportedXMLFileLandsItsKeyLinesKeyGroupsAndRemotePDsInTheServices()
        {
            string fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            // The key group's cutting ref names the file's own key cutting KC1, so a key line made
            // from that cutting is there for the group to point at.
            File.WriteAllText(fileName,
                "<lockingSystem exportVersion=\"2\"><mksInfo><mksName>300400</mksName></mksInfo>" +
                "<keyCuttings><keyCutting id=\"KC1\"><name>Main</name></keyCutting></keyCuttings>" +
                "<keyGroups><keyGroup id=\"KG1\"><name>Staff</name><deviceType>NK</deviceType><gr>3</gr><cutting ref=\"KC1\"/></keyGroup></keyGroups>" +
                "<remotePds><remotePd id=\"38_1_1\"><name>Hall</name><deviceType>WALL_PD</deviceType></remotePd></remotePds>" +
                "</lockingSystem>");
            XMLImportContext context = new XMLImporter().ParseFile(fileName, XMLImportMode.FirstImport);
            XMLAdapterContext adapterContext = new XMLAdapterContext(context, _system.ID, CLIQAPIAACompany.Generic);

            // As the import saves the system's elements.
            new XMLKeyCuttingsAdapter(adapterContext).Save();
            // Key cuttings are saved first because they fill the context's imported key lines. The
            // key groups adapter looks up each group's cutting ref among them and throws when it
            // is missing, as ImportTests shows.
            new XMLKeyGroupsAdapter(adapterContext).Save();
            new XMLRemotePDsAdapter(adapterContext).Save();
            // SaveKeyGroupsQty is private, so it is invoked by reflection on a new importer. The
            // KeyGroupQty of 1 checked below is expected after it.
            typeof(XMLImporter).GetMethod("SaveKeyGroupsQty", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new XMLImporter(), new object[] { adapterContext });

            KeyLine keyLine = Get<IKeyLinesService>().GetKeyLinesBySystem(_system.ID).Single();
            Assert.Equal("Main", keyLine.Name);
            Assert.Equal(1, keyLine.KeyGroupQty);
            KeyGroup keyGroup = Get<IKeyGroupsService>().GetKeyGroupsBySystem(_system.ID).Single();
            Assert.Equal("Staff", keyGroup.Name);
            // The group points at the key line's ID in the system, not at the file's KC1.
            Assert.Equal(keyLine.ID, keyGroup.IDKeyLine);
            Assert.Equal("Hall", Get<IRemotePDsService>().GetRemotePDsBySystem(_system.ID).Single().Name);
        }

        [Fact]
        public void FullBackupRestoredBringsBackTheSystemWithItsPersonsKeysAndCylinders()
        {
            // The CLIQ software and system information, a group with two secrets, a user with its
            // configuration and a master C-Key are created so the backup has each of them to
            // carry. The group's second secret, 6, is what GetKrm must return after the restore.
            Get<ICLIQAPITransceiver>().CreateSoftwareInformation(_system.ID, CLIQAPIAACompany.Generic, CLIQAPIFCode.Level3CKey, new ProtectedBytes(new byte[] { 1, 2 }));
            Get<ICLIQAPITransceiver>().CreateSystemInformation(_system.ID, CLIQAPIAACompany.Generic, "300400", CLIQAPISystemType.None, new ProtectedBytes(new byte[] { 3 }), new ProtectedBytes(new byte[] { 4 }));
            Get<ICLIQAPITransceiver>().CreateGroup(_system.ID, CLIQAPIFCode.NormalKey, 3, new ProtectedBytes(new byte[] { 5 }), new ProtectedBytes(new byte[] { 6 }));
            Get<IUsersService>().AddDemoUser(new User() { IDSystem = _system.ID, ID = 1, Name = "Supervisor", Role = UserRole.Supervisor, IDCKey = 1 });
            Get<IUserConfigurationTransceiver>().CreateUserConfiguration(_system.ID, 1, new UserConfiguration());
            Get<ICKeysService>().CreateCKey(new CKey() { IDSystem = _system.ID, ID = 1, IDUser = 1, Type = CKeyType.Master });
            Person holder = NewEmployee("Lovelace");
            // The title is changed after creation and saved with UpdatePerson, so the restore must
            // bring back the updated person.
            holder.Title = "Countess";
            Get<IPersonsService>().UpdatePerson(holder);
            NewEmployee("Byron");
            Get<IKeyLinesService>().CreateKeyLine(new KeyLine() { IDSystem = _system.ID, ID = 1, Name = "Line" });
            Get<IMechanicalKeysService>().CreateMechanicalKey(new MechanicalKey() { IDSystem = _system.ID, ID = 1, IDKeyLine = 1, IDKeyHolder = holder.ID });
            Get<IKeyGroupsService>().CreateKeyGroup(new KeyGroup() { IDSystem = _system.ID, ID = 1, Name = "Staff", CLIQGroup = 3, CLIQFCode = CLIQAPIFCode.NormalKey });
            Get<IElectronicKeysService>().CreateElectronicKey(new ElectronicKey() { IDSystem = _system.ID, ID = 1, IDKeyGroup = 1, CLIQGroup = 3, CLIQUID = 1 });
            Cylinder door = NewCylinder("Door");
            Record.Exception(() => Get<ICylinderActions>().CreateCylinder(door, null));
            Record.Exception(() => Get<ICylinderActions>().CreateCylinder(NewCylinder("Gate"), null));
            // Exactly one job is made, for the door on side A, so Single below finds it and its ID
            // can be used after the restore.
            Get<IJobActions>().CreateCylinderJob(door, JobType.Reprogram, JobReason.Reprogramming, 0, LockchartAccessSide.A);
            Job job = Get<ICylinderJobsService>().GetCylinderJobsBySystem(_system.ID).Single();
            // The task's third argument, 5, must come back as TaskMark after the restore.
            Get<ICKeyTasksService>().CreateCKeyTask(new CKeyTask(_system.ID, job.ID, 5));

            // As the full backup's export and then its restore into an empty demo database.
            string fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".fmb");
            MBContext backup = new MBContext();
            // GetFullBackupContent gathers every system held now, here only the constructor's one,
            // before the stream is written with the password.
            backup.GetFullBackupContent();
            using (FileStream stream = File.Create(fileName))
            {
                backup.WriteFullBackupContent(stream, new ProtectedString("secret"));
            }
            // A new demo registration leaves the services without the data made above. Whatever is
            // found after the restore therefore came from the file.
            StartDemoMode();
            // BackupType is set to Full on the restoring context; the exporting context keeps its
            // default.
            MBContext restore = new MBContext() { BackupType = ManagerBackupType.Full };
            using (FileStream stream = File.OpenRead(fileName))
            {
                restore.GetRestoreFullBackupContent(stream, new ProtectedString("secret"));
            }
            restore.RestoreSystemBackupData();

            SystemData system = Get<ISystemsService>().GetSystems().Single();
            Assert.Equal("300400", system.SystemNumber);
            // Persons are sorted by last name, so their restored order doesn't matter. The
            // cylinders below are compared in the order Door, then Gate.
            Assert.Equal(new[] { "Byron", "Lovelace" }, Get<IPersonsService>().GetPersonsBySystem(system.ID).Select(p => p.LastName).OrderBy(n => n));
            Assert.Equal("Countess", Get<IPersonsService>().GetPersonsBySystem(system.ID).Single(p => p.LastName == "Lovelace").Title);
            // The holder's and the door's old IDs are expected unchanged, so the restore keeps
            // element IDs and the links between them.
            Assert.Equal(holder.ID, Get<IMechanicalKeysService>().GetMechanicalKeysBySystem(system.ID).Single().IDKeyHolder);
            Assert.Equal(3, Get<IElectronicKeysService>().GetElectronicKeysBySystem(system.ID).Single().CLIQGroup);
            Assert.Equal(new[] { "Door", "Gate" }, Get<ICylindersService>().GetCylindersBySystem(system.ID).Select(c => c.Name));
            Assert.Equal(door.ID, Get<IJobsTransceiver>().GetCylinderJobsBySystem(system.ID).Single().IDElement);
            Assert.Equal(5, Get<ICKeyTasksTransceiver>().GetCKeyTasksByJob(system.ID, job.ID).Single().TaskMark);
            Assert.Equal("Supervisor", Get<IUsersService>().GetUserByID(system.ID, 1).Name);
            Assert.Equal(CKeyType.Master, Get<ICKeysService>().GetCKeyByID(system.ID, 1).Type);
            Assert.Equal(new byte[] { 6 }, Get<ICLIQAPI>().Groups.GetKrm(system.ID, CLIQAPIFCode.NormalKey, 3, 1).GetData());
            // Two employees were restored with numbers MD1 and MD2, so the employee counter must
            // come back at 3 rather than start over.
            Assert.Equal(3, Get<ICountersService>().GetNextEmployeeNumber());
        }

        [Fact]
        public void CylinderAuthorizationsCopiedOntoANewCylinderGiveItTheAccesses()
        {
            // A master C-Key is set as authenticated, as after a login, before the cylinders and
            // accesses are made.
            ProgramContext.Current.Authentication.AuthenticatedCKey = new CKey() { IDSystem = _system.ID, ID = 1, Type = CKeyType.Master };
            Cylinder source = NewCylinder("Door");
            Cylinder target = NewCylinder("Gate");
            Record.Exception(() => Get<ICylinderActions>().CreateCylinder(source, null));
            Record.Exception(() => Get<ICylinderActions>().CreateCylinder(target, null));
            Get<IKeyGroupsService>().CreateKeyGroup(new KeyGroup() { IDSystem = _system.ID, ID = 1, Name = "Staff", CLIQGroup = 3, CLIQFCode = CLIQAPIFCode.NormalKey });
            // Key group 1 gets ON on the source cylinder only, and UpdateAccesses stores that
            // before the copy runs.
            Accesses accesses = Get<IAccessesService>().CreateAccesses(_system.ID, AccessesKeyType.KeyGroup, 1);
            accesses.SetAccess(source.AccessesIndex, AccessTypes.Get(AccessType.ON));
            Get<IAccessesService>().UpdateAccesses(accesses);

            // What the copy runs once the source cylinder is chosen; its messages need WPF.
            Record.Exception(() => typeof(CylinderActions).GetMethod("CopyCylinderAuthorizationsInternally", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Get<ICylinderActions>(), new object[] { source, target }));

            // The accesses are read anew from the service, so what the copy stored is checked, not
            // the object changed above. The target is only checked for holding some access, not a
            // particular type.
            Accesses copied = Get<IAccessesService>().GetAccessesByID(_system.ID, AccessesKeyType.KeyGroup, 1);
            Assert.Equal(AccessType.ON, copied.GetAccessA(source.AccessesIndex));
            Assert.False(copied.GetAccess(target.AccessesIndex).IsEmpty());
        }

        [Fact]
        public void DemoDataBesideTheProgramLoadsItsSystem()
        {
            // The demo data file sits beside the executable and is read with the password demo.
            string fileName = Path.Combine(Get<ILocationManager>().GetExeLocation(), "DemoData.fmb");

            Assert.Equal(MBImportResult.OK, new FMBImporter().LoadDemoData(fileName, new ProtectedString("demo")));

            SystemData system = Get<ISystemsService>().GetSystems().Single(s => s.SystemNumber == "1005");
            // The demo system holds three persons numbered MD1, MD2 and V1, sorted here so their
            // load order doesn't matter.
            Assert.Equal(new[] { "MD1", "MD2", "V1" }, Get<IPersonsService>().GetPersonsBySystem(system.ID).Select(p => p.Number).OrderBy(n => n));
            Assert.Equal(CKeyType.Master, Get<ICKeysService>().GetCurrentMasterCKey(system.ID).Type);
            Assert.Equal(UserRole.Supervisor, Get<IUsersService>().GetUserByID(system.ID, 1).Role);
            // Two of its mechanical keys are handed out and carry a hand-out record, and the
            // master C-Key is handed out to user 1.
            Assert.Equal(2, Get<IMechanicalKeysService>().GetMechanicalKeysBySystem(system.ID).Count(k => k.Status == KeyStatus.HandedOut && k.HandOut != null));
            Assert.Equal(1, Get<ICKeysService>().GetCurrentMasterCKey(system.ID).HandOut.IDUser);
            User user = Get<IUsersService>().GetUserByID(system.ID, 2);
            // User 2 has no employee (ID 0), and its C-Key, marked C2, is handed out to that user.
            Assert.Equal(0, user.IDEmployee);
            Assert.Equal("C2", Get<ICKeysService>().GetCKeyByID(system.ID, user.IDCKey).Marking);
            Assert.Equal(user.ID, Get<ICKeysService>().GetCKeyByID(system.ID, user.IDCKey).HandOut.IDUser);
            Assert.Equal(new[] { KeyDeviceType.NormalKey, KeyDeviceType.DynamicKey }, Get<IElectronicKeysService>().GetElectronicKeysBySystem(system.ID).OrderBy(k => k.ID).Select(k => k.DeviceType).ToArray());
            Assert.Equal(3, Get<ICylindersService>().GetCylindersBySystem(system.ID).Count);
            // On both sides, each cylinder's BRISANIA groups must equal its CLIQ groups.
            Assert.All(Get<ICylindersService>().GetCylindersBySystem(system.ID), cylinder => Assert.Equal(new[] { cylinder.CLIQGroupA, cylinder.CLIQGroupB }, new[] { cylinder.BRISANIAGroupA, cylinder.BRISANIAGroupB }));
            Assert.Single(Get<IScheduleTemplatesService>().GetScheduleTemplatesBySystem(system.ID));
        }

        [Fact]
        public void FullBackupOfOneSystemRestoredFromTheMenuTakesThePlaceOfTheDemoDataAndOneOfSeveralIsRefused()
        {
            string fileName = Path.Combine(Get<ILocationManager>().GetExeLocation(), "DemoData.fmb");
            // After the load, two systems are held: the constructor's and the demo one. So several
            // gathers both, while restore reads the demo file's single system.
            new FMBImporter().LoadDemoData(fileName, new ProtectedString("demo"));
            MBContext several = new MBContext();
            several.GetFullBackupContent();
            MBContext restore = new MBContext() { BackupType = ManagerBackupType.Full };
            using (FileStream stream = File.OpenRead(fileName))
            {
                restore.GetRestoreFullBackupContent(stream, new ProtectedString("demo"));
            }

            // The menu's file dialog needs WPF: its command stops there. The task of its progress
            // dialog asks for a licence through WPF too: its licence check and restore run here.
            Exception menu = Record.Exception(() => Get<IViewModelManager>().CreateViewModel<ViewModelMain>("TestView").RestoreFullBackupCommand.Execute(null));
            Assert.Contains(nameof(IFileDialogManager.ShowFMBOpenDialog), menu.StackTrace);
            // Calls a private FMBImporter step on a new importer with the given context and
            // returns its boxed result.
            Func<string, MBContext, object> step = (name, context) => typeof(FMBImporter).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new FMBImporter(), new object[] { context });
            // The licence check returns 2 for the backup of two systems, the case the test's name
            // calls refused, and 0 for the demo file's single system.
            Assert.Equal(2, step("IsCompatibleLicenseWithMKS", several));
            Assert.Equal(0, step("IsCompatibleLicenseWithMKS", restore));
            step("RestoreFullBackupData", restore);

            // Single shows the restore took the place of both systems held before: the
            // constructor's and the loaded demo one.
            SystemData system = Get<ISystemsService>().GetSystems().Single();
            Assert.Equal("Demo Company", system.CustomerName);
            Assert.Equal(3, Get<IPersonsService>().GetPersonsBySystem(system.ID).Count);
            // User 1's configuration is restored along with the system.
            Assert.NotNull(Get<IUserConfigurationTransceiver>().GetUserConfiguration(system.ID, 1));
            Assert.Equal("M1", Get<ICKeysService>().GetCurrentMasterCKey(system.ID).Marking);
            Assert.Equal(2, Get<IElectronicKeysService>().GetElectronicKeysBySystem(system.ID).Count);
            Assert.Equal(3, Get<ICylindersService>().GetCylindersBySystem(system.ID).Count);
        }

        [Fact]
        public void DemoDataLoadedAtTheStartIsBackedUpWithItsGroupSecrets()
        {
            // Restarted so only the demo data's system is held; the constructor's system would
            // otherwise make Single fail.
            StartDemoMode();
            new FMBImporter().LoadDemoData(Path.Combine(Get<ILocationManager>().GetExeLocation(), "DemoData.fmb"), new ProtectedString("demo"));
            SystemData system = Get<ISystemsService>().GetSystems().Single();
            KeyGroup staff = Get<IKeyGroupsService>().GetKeyGroupsBySystem(system.ID).Single();

            MBContext backup = new MBContext();
            backup.GetFullBackupContent();

            // The demo group's secret is in the CLIQ API after the load, and the backup gathered
            // from it lists at least one AES group in its security part.
            Assert.NotNull(Get<ICLIQAPI>().Groups.GetGroupSID(system.ID, staff.CLIQFCode, staff.CLIQGroup));
            Assert.NotEmpty(backup.Data.Systems.Systems.Single().Security.AESGroups.Groups);
        }

        [Fact]
        public void TextTemplatesKeepTheirIDsAndADeletedOneLeavesTheOthers()
        {
            HandOutInTextTemplate handOut = new HandOutInTextTemplate { Name = "Out", TemplateType = HandOutInTextTemplateType.HandOut };
            HandOutInTextTemplate handIn = new HandOutInTextTemplate { Name = "In", TemplateType = HandOutInTextTemplateType.HandIn };
            Get<IHandOutInTextTemplatesActions>().CreateHandOutInTextTemplate(handOut);
            Get<IHandOutInTextTemplatesActions>().CreateHandOutInTextTemplate(handIn);

            // As the delete job does once its question is answered Yes.
            Get<IHandOutInTextTemplatesService>().DeleteHandOutInTextTemplate(handOut);

            // The two templates get different IDs on creation, so deleting the hand-out one leaves
            // the hand-in one.
            Assert.NotEqual(handOut.ID, handIn.ID);
            Assert.Empty(Get<IHandOutInTextTemplatesService>().GetHandOutTextTemplates());
            Assert.Equal("In", Get<IHandOutInTextTemplatesService>().GetHandInTextTemplates().Single().Name);
        }

        [Fact]
        public void KeysTabOnTheDemoDataListsTheKeyLineItsKeyGroupAndTheGroupsElectronicKeys()
        {
            SystemData system = StartOnTheDemoData();
            IKeyListService keyList = Get<IKeyListService>();

            // As the Keys tab lists the key lines, then opens a line and its group.
            ObservableCollection<KeyListItemAdapter> items = keyList.GetKeyListBySystem(system.ID, true, true);
            // The list starts with a single key line. OpenNode adds the opened node's children
            // into the same collection, which is why the key group is then found in items.
            keyList.OpenNode((KeyListItemKeyLineAdapter)items.Single());
            keyList.OpenNode((KeyListItemKeyGroupAdapter)items.Single(item => item.ID.ItemType == KeyListItemType.KeyGroup));

            Assert.Equal("Master key line", items[0].Name);
            // SkipWhile drops the entries before the group, so the group's name must be followed
            // directly by its two electronic keys, in this order.
            Assert.Equal(new[] { "Staff", "Staff key 1", "Staff key 2" }, items.SkipWhile(item => item.Name != "Staff").Select(item => item.Name));
        }

        [Fact]
        public void LockchartClickOnADemoElectronicKeyAndAProgrammedDemoCylinderSideGivesTheAccessAndPlansTheJob()
        {
            SystemData system = StartOnTheDemoData();
            ViewModelFragmentLockchart viewModel = Get<IViewModelManager>().CreateViewModel<ViewModelFragmentLockchart>();
            // Opening all key and cylinder nodes puts the electronic keys and cylinders into the
            // lockchart's rows and columns, where they are looked up by name.
            viewModel.OpenCloseKeyNodesCommand.Execute(null);
            viewModel.OpenCloseCylinderNodesCommand.Execute(null);
            KeyListItemAdapter key = viewModel.VerticalItems.Cast<KeyListItemAdapter>().Single(item => item.Name == "Staff key 1");
            CylinderListItemAdapter mainDoor = viewModel.HorizontalItems.Cast<CylinderListItemAdapter>().Single(item => item.Name == "Main door");

            viewModel.SelectedVerticalItem = key;
            viewModel.SelectedHorizontalItem = mainDoor;
            // The command acts on the selected row and column, so both are set first. Its argument
            // picks side B.
            viewModel.ChangeAccessCommand.Execute(LockchartAccessSide.B);

            // Side B becomes Plus, and a cylinder job adding the key's permission on side B is
            // planned for the main door.
            Assert.Equal(AccessType.Plus, viewModel.GetAccess(key, mainDoor).B);
            Assert.NotNull(Get<ICylinderJobsService>().GetCylinderJob(system.ID, mainDoor.ID.ID, JobType.Authorizations, JobReason.AddElectronicKeyPermission, key.ID.ID, LockchartAccessSide.B));
        }

        [Fact]
        public void SystemImportedBesideTheDemoDataKeepsItsOwnIDAndTheDemoSystemIsFoundOnChange()
        {
            SystemData demo = StartOnTheDemoData();
            string fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            // A file holding only a system number is enough for a new system.
            File.WriteAllText(fileName, "<lockingSystem exportVersion=\"2\"><mksInfo><mksName>778899</mksName></mksInfo></lockingSystem>");
            XMLImportContext context = new XMLImporter().ParseFile(fileName, XMLImportMode.FirstImport);

            // As the XML import of a new system saves it, without its progress view.
            SystemData imported = Get<ISystemsService>().CreateSystem(new SystemData() { SystemNumber = context.MKS, Version = context.Data.ExportVersion, Type = SystemType.Electronic });
            new XMLSystemCountersAdapter(new XMLAdapterContext(context, imported.ID, CLIQAPIAACompany.Generic)).Save();
            // Made current so the employee created next is filed under the imported system.
            ProgramContext.Current.System.CurrentSystem = imported;
            Person babbage = NewEmployee("Babbage");

            // As the change of system resets the systems and logs in with the demo C-Key.
            Get<ISystemsService>().Reset();
            // The C-Key's MKS is the demo system's, so the login picks the demo system again
            // rather than the last current one.
            CLIQAPIElementIdentity identity = Get<ICLIQAPIActions>().GetElementIdentity(CLIQAPIPDPort.SystemKey);
            Get<IAuthenticationActions>().SetAuthenticationData(identity.MKS, identity);

            SystemData current = ProgramContext.Current.System.CurrentSystem;
            Assert.Equal(new[] { "1005", "778899" }, Get<ISystemsService>().GetSystems().Select(s => s.SystemNumber).OrderBy(n => n));
            Assert.Equal(demo.ID, current.ID);
            Assert.Equal("1005", current.SystemNumber);
            Assert.Equal(new[] { "MD1", "MD2", "V1" }, Get<IPersonsService>().GetPersonsBySystem(current.ID).Select(p => p.Number).OrderBy(n => n));
            Assert.Equal(3, Get<ICylindersService>().GetCylindersBySystem(current.ID).Count);
            // The employee created under the imported system stays there, and none of the demo
            // cylinders move to it.
            Assert.Equal(babbage.ID, Get<IPersonsService>().GetPersonsBySystem(imported.ID).Single().ID);
            Assert.Empty(Get<ICylindersService>().GetCylindersBySystem(imported.ID));
        }

        [Fact]
        public void OverdueKeysNoticeOnTheDemoDataStartsAndCountsTheVisitorsOverdueKey()
        {
            SystemData system = StartOnTheDemoData();
            Configuration configuration = Get<IConfigurationService>().Configuration;
            // The overdue-key notice is switched on and saved before the manager starts.
            configuration.Notifications.NotifyOverdueKeys = true;
            Get<IConfigurationService>().UpdateConfiguration(configuration);
            INotificationsManager notificationsManager = Get<INotificationsManager>();

            try
            {
                // Stop runs in finally, so the manager doesn't keep running after the test even
                // when Start throws. The notification is looked up only after it stops.
                notificationsManager.Start();
            }
            finally
            {
                notificationsManager.Stop();
            }

            Person visitor = Get<IPersonsService>().GetPersonsBySystem(system.ID).Single(p => p.Number == "V1");
            OverdueKeyNotification notification = Get<IOverdueKeysNotificationsService>().GetOverdueKeysNotificationsBySystem(system.ID).Single();
            // The single overdue notification refers to a mechanical key held by visitor V1, and
            // the header summary counts exactly that one.
            Assert.Equal(visitor.ID, Get<IMechanicalKeysService>().GetMechanicalKeyByID(system.ID, notification.ID.IDKey).IDKeyHolder);
            Assert.Equal(1, notificationsManager.GetNotificationsSummary().HeaderNotificationSummaryItem.NotificationsQty);
        }

        [Fact]
        public void NewCylinderCreatedIntoTheDemoCylinderGroupGetsAFreePosition()
        {
            SystemData system = StartOnTheDemoData();
            // The demo data holds one cylinder group, as Single asserts.
            CylinderGroup groundFloor = Get<ICylinderGroupsService>().GetCylinderGroupsBySystem(system.ID).Single();
            Cylinder kitchen = NewCylinder("Kitchen");

            // The success message needs WPF; the cylinder is stored before it.
            Record.Exception(() => Get<ICylinderActions>().CreateCylinder(kitchen, groundFloor));

            ObservableCollection<Cylinder> cylinders = Get<ICylindersService>().GetCylindersBySystem(system.ID);
            Assert.Equal(3, Get<ICylindersService>().GetCylindersByCylinderGroup(groundFloor).Count);
            // The demo's three cylinders plus the new one give four positions. With the group's
            // own position appended, five distinct values mean the new position is shared with no
            // cylinder and not with the group. The accesses indexes are checked the same way.
            Assert.Equal(5, cylinders.Select(c => c.Position).Append(groundFloor.Position).Distinct().Count());
            Assert.Equal(5, cylinders.Select(c => c.AccessesIndex).Append(groundFloor.AccessesIndex).Distinct().Count());
        }

        private static Cylinder NewCylinder(string name)
        {
            // Built without ID, position or accesses index, which the tests read back after
            // CreateCylinder. Type MM with empty COptions on both sides.
            return new Cylinder { Name = name, Type = CylinderType.MM, COptionsA = new CLIQAPICOptions(new byte[0]), COptionsB = new CLIQAPICOptions(new byte[0]) };
        }
    }
}
