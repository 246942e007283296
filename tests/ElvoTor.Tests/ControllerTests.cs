/*
 * xUnit tests that run job, access, audit-trail, hand-in, report, controller and remote PD logic
 * against the demo-mode services that AppController registers, reaching each service through
 * ServiceLocator.Current. xUnit builds a new instance of the class for every test, so the
 * constructor registers managers, transceivers, services and actions afresh and clears the lazy
 * finders' cached references before each test. Most tests start from CylinderAndKey, which stores
 * cylinder 3 and electronic key 5 with the key's access at index 3, then create planned jobs
 * through PlannedJob and check the tasks, accesses or statuses that follow. The class is in the
 * "ServiceLocator" xUnit collection, whose tests xUnit never runs in parallel with each other, as
 * they share the static locator, ProgramContext.Current and RestCaller.URLBase.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using ElvoTor.Actions;
using ElvoTor.Actions.Interfaces;
using ElvoTor.AppFlow;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.AuditTrailList;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.DataModel.SubModel.AuditTrails;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.CLIQ;
using ElvoTor.Types.CKeyTasks;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.HandOutIn;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lockchart;
using ElvoTor.Types.RemotePDs;
using ElvoTor.Types.User;
using ElvoTor.UIModel.CKeyTasks;
using ElvoTor.UIModel.CylinderAccesses;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Jobs.JobProcessors;
using ElvoTor.Utils.Jobs.JobRemovers;
using ElvoTor.Utils.Jobs.JobTaskGenerators;
using ElvoTor.Utils.LazyFinders;
using ElvoTor.Utils.RestData;
using Xunit;

namespace ElvoTor.Tests
{
    [Collection("ServiceLocator")]
    public class ControllerTests
    {
        /// <summary>
        /// Every system-scoped entity and lookup in these tests uses system ID 1.
        /// </summary>
        private const int IDSystem = 1;

        public ControllerTests()
        {
            // This runs once per test, because xUnit constructs the class for each test, so every
            // test works against services registered by its own constructor run.
            AppController appController = new AppController();
            appController.RegisterManagers();
            appController.RegisterDemoModeManagers();
            appController.RegisterDemoModeTransceivers();
            appController.RegisterServices();
            appController.RegisterActions();

            // The lazy finders keep the first services they find; these tests register new ones.
            foreach (Type finder in new[] { typeof(ElectronicKeyLazyFinder), typeof(CylinderLazyFinder), typeof(HandOutLazyFinder), typeof(KeyGroupLazyFinder) })
            {
                // Only static reference-type fields are set to null, which drops the cached
                // services so that each finder looks up the ones just registered; value-type
                // statics are left as they are.
                foreach (FieldInfo field in finder.GetFields(BindingFlags.NonPublic | BindingFlags.Static).Where(field => !field.FieldType.IsValueType))
                {
                    field.SetValue(null, null);
                }
            }
        }

        /// <summary>
        /// Resolves from the locator filled by the constructor.
        /// </summary>
        private static T Get<T>()
        {
            return ServiceLocator.Current.GetService<T>();
        }

        /// <summary>
        /// A cylinder (ID and accesses index 3, group 20 UID 21 on side A, 22/23 on side B) and an
        /// electronic key (ID 5, group 7 UID 8) whose access to it is the one given.
        /// </summary>
        private static Cylinder CylinderAndKey(AccessTypes access)
        {
            ICylindersService cylindersService = Get<ICylindersService>();
            cylindersService.DataLoaded = true;
            // Both sides start with options bytes 0,1; the audit-trail test checks that side B
            // still holds them after a switch task has been generated.
            Cylinder cylinder = new Cylinder { ID = 3, IDSystem = IDSystem, Position = 3, AccessesIndex = 3, CLIQFCode = CLIQAPIFCode.NormalLock,
                BRISANIAGroupA = 20, CLIQUIDA = 21, BRISANIAGroupB = 22, CLIQUIDB = 23,
                COptionsA = new CLIQAPICOptions(new byte[] { 0, 1 }), COptionsB = new CLIQAPICOptions(new byte[] { 0, 1 }) };
            cylindersService.CreateCylinder(cylinder);
            Get<IElectronicKeysService>().CreateElectronicKey(new ElectronicKey { ID = 5, IDSystem = IDSystem, CLIQFCode = CLIQAPIFCode.DynamicKey, DeviceType = KeyDeviceType.DynamicKey, BRISANIAGroup = 7, CLIQGroup = 7, CLIQUID = 8 });

            // The key's accesses are created for key 5, set only at index 3 and then stored, so
            // the services see the given access before any job is made.
            Accesses accesses = Get<IAccessesService>().CreateAccesses(IDSystem, AccessesKeyType.ElectronicKey, 5);
            accesses.SetAccess(cylinder.AccessesIndex, access);
            Get<IAccessesService>().UpdateAccesses(accesses);
            return cylinder;
        }

        /// <summary>
        /// Element ID 5 is the key from CylinderAndKey. Single throws if the side has no planned
        /// job with this reason or has more than one, so each caller also checks that exactly one
        /// was created.
        /// </summary>
        private static Job PlannedJob(Cylinder cylinder, JobType type, JobReason reason, LockchartAccessSide side, byte[] extraData = null)
        {
            Get<IJobActions>().CreateCylinderJob(cylinder, type, reason, 5, side, extraData);
            return Get<ICylinderJobsService>().GetPlannedJobsByCylinder(cylinder, side).Single(job => job.Reason == reason);
        }

        /// <summary>
        /// Reads key 5's stored access at the cylinder's index, as it stands after any job
        /// processing or removal.
        /// </summary>
        private static AccessTypes AccessOfKey(Cylinder cylinder)
        {
            return Get<IAccessesService>().GetAccessesByID(IDSystem, AccessesKeyType.ElectronicKey, 5).GetAccess(cylinder.AccessesIndex);
        }

        [Fact]
        public void CylinderJobIsCreatedPlannedForItsSideOnly()
        {
            // Side A holds Plus and side B OFF; the job is created for side A only.
            Cylinder cylinder = CylinderAndKey(AccessTypes.Get(AccessType.Plus, AccessType.OFF));

            Job job = PlannedJob(cylinder, JobType.Authorizations, JobReason.AddElectronicKeyPermission, LockchartAccessSide.A);

            Assert.Equal(JobStatus.Planned, job.Status);
            Assert.Equal(5, job.ElectronicKey.ID);
            // A job made for side A must not appear in side B's planned list.
            Assert.Empty(Get<ICylinderJobsService>().GetPlannedJobsByCylinder(cylinder, LockchartAccessSide.B));
        }

        [Fact]
        public void KeyPermissionJobsAddOrDeleteTheKeyOnItsSideThenReadTheListSizes()
        {
            Cylinder cylinder = CylinderAndKey(AccessTypes.Get(AccessType.OFF, AccessType.Plus));
            JobTaskGenerator generator = new JobTaskGenerator();

            // The add job is for side B and the delete job for side A, so each first task must
            // carry the group and UID of its own side.
            List<CKeyTaskInformation> addTasks = generator.GenerateJobTasks(PlannedJob(cylinder, JobType.Authorizations, JobReason.AddElectronicKeyPermission, LockchartAccessSide.B));
            List<CKeyTaskInformation> deleteTasks = generator.GenerateJobTasks(PlannedJob(cylinder, JobType.Authorizations, JobReason.RemoveElectronicKeyPermission, LockchartAccessSide.A));

            Assert.Equal(new[] { CKeyTaskType.AddKeyToLOAK, CKeyTaskType.ReadListSizes }, addTasks.Select(task => task.TaskType).ToArray());
            CKeyTaskAddKeyToLOAK add = (CKeyTaskAddKeyToLOAK)addTasks[0].Data;
            // 22 and 23 are side B's group and UID; 7 and 8 are the key's group and UID.
            Assert.Equal(new[] { 22, 23, 7, 8 }, new[] { add.CylinderGroup, add.CylinderUID, add.ElectronicKeyGroup, add.ElectronicKeyUID });
            Assert.Equal(new[] { CKeyTaskType.DeleteKeyFromLOAK, CKeyTaskType.ReadListSizes }, deleteTasks.Select(task => task.TaskType).ToArray());
            // 20 is side A's group, showing that the delete went to side A.
            Assert.Equal(20, ((CKeyTaskDeleteKeyFromLOAK)deleteTasks[0].Data).CylinderGroup);
        }

        [Fact]
        public void AuditTrailJobsReadTheFilteredEventsOrSwitchTheOptionOfTheSide()
        {
            Cylinder cylinder = CylinderAndKey(AccessTypes.GetEmpty());
            JobTaskGenerator generator = new JobTaskGenerator();

            // The filter asks for 25 events, which must reappear as NumberAudits in the read task.
            List<CKeyTaskInformation> readTasks = generator.GenerateJobTasks(PlannedJob(cylinder, JobType.AuditTrail, JobReason.ReadAuditTrail, LockchartAccessSide.A, new JobExtraDataAuditTrailFilter(25).Serialize()));
            List<CKeyTaskInformation> switchTasks = generator.GenerateJobTasks(PlannedJob(cylinder, JobType.AuditTrail, JobReason.SwitchAuditTrail, LockchartAccessSide.B, new JobExtraDataSwitchAuditTrail(true).Serialize()));

            Assert.Equal(new[] { CKeyTaskType.ReadAuditTrail, CKeyTaskType.ReadListSizes }, readTasks.Select(task => task.TaskType).ToArray());
            Assert.Equal(25, ((CKeyTaskReadCylinderAuditTrail)readTasks[0].Data).NumberAudits);
            // Switching on for side B must give options 1,1 from the cylinder's 0,1, while the
            // cylinder's own COptionsB still holds 0,1, so generating the task leaves the stored
            // options unchanged.
            Assert.Equal(new byte[] { 1, 1 }, ((CKeyTaskSwitchAuditTrail)switchTasks.Single().Data).CylinderCOptions);
            Assert.Equal(new byte[] { 0, 1 }, cylinder.COptionsB.COptions);
        }

        [Fact]
        public void DeletedAddPermissionJobTurnsThePendingPlusBackAndLeavesTheQueue()
        {
            // Side A starts as ON_Plus; removing the add job must drop the pending Plus, leaving
            // ON_OFF, and empty side A's queue.
            Cylinder cylinder = CylinderAndKey(AccessTypes.Get(AccessType.ON_Plus, AccessType.OFF));
            Job job = PlannedJob(cylinder, JobType.Authorizations, JobReason.AddElectronicKeyPermission, LockchartAccessSide.A);

            new JobRemover().RemoveCylinderJob(job);

            Assert.True(AccessOfKey(cylinder) == AccessTypes.Get(AccessType.ON_OFF, AccessType.OFF));
            Assert.Empty(Get<ICylinderJobsService>().GetPlannedJobsByCylinder(cylinder, LockchartAccessSide.A));

            // This second job, on side B, is made after the first is removed, so it is the
            // cylinder's only planned job when it is removed in turn.
            Job syncJob = PlannedJob(cylinder, JobType.AuditTrail, JobReason.SynchronizeCOptions, LockchartAccessSide.B);
            // The status is set by hand so the test can see the removal clear it to None.
            cylinder.JobElementStatus = JobElementStatus.CylinderPlanned;
            new JobRemover().RemoveCylinderJob(syncJob);
            Assert.Equal(JobElementStatus.None, cylinder.JobElementStatus);
        }

        [Fact]
        public void ReprogramJobListsTheKeyGroupsAndTheirExceptionsAgainBeforeReadingTheListSizes()
        {
            Cylinder cylinder = CylinderAndKey(AccessTypes.GetEmpty());
            KeyLine keyLine = new KeyLine { IDSystem = IDSystem, ID = 1 };
            Get<IKeyLinesService>().CreateKeyLine(keyLine);
            Get<IKeyGroupsService>().CreateKeyGroup(new KeyGroup { IDSystem = IDSystem, ID = 2, IDKeyLine = 1, BRISANIAGroup = 9, CLIQFCode = CLIQAPIFCode.DynamicKey });
            Accesses groupAccesses = Get<IAccessesService>().CreateAccesses(IDSystem, AccessesKeyType.KeyGroup, 2);
            groupAccesses.SetAccess(cylinder.AccessesIndex, AccessTypes.Get(AccessType.ON, AccessType.OFF));
            Get<IAccessesService>().UpdateAccesses(groupAccesses);
            Get<IElectronicKeysService>().CreateElectronicKey(new ElectronicKey { ID = 6, IDSystem = IDSystem, IDKeyLine = 1, IDKeyGroup = 2, CLIQFCode = CLIQAPIFCode.DynamicKey, ProgrammedMode = CLIQAPIProgrammingMode.Functional, BRISANIAGroup = 9, CLIQUID = 10 });
            Accesses keyAccesses = Get<IAccessesService>().CreateAccesses(IDSystem, AccessesKeyType.ElectronicKey, 6);
            keyAccesses.SetAccess(cylinder.AccessesIndex, AccessTypes.Get(AccessType.OFF, AccessType.OFF));
            Get<IAccessesService>().UpdateAccesses(keyAccesses);

            // Expected order: delete tasks for both lists first, then the group added back, then
            // key 6, whose OFF differs from its group's ON, added as the exception, and the list
            // sizes read last.
            List<CKeyTaskInformation> tasks = new JobTaskGenerator().GenerateJobTasks(PlannedJob(cylinder, JobType.Reprogram, JobReason.Reprogramming, LockchartAccessSide.A));

            Assert.Equal(new[] { CKeyTaskType.DeleteKeyFromLOUK, CKeyTaskType.DeleteKeyFromLOAK, CKeyTaskType.AddKeyGroupToLOAK, CKeyTaskType.AddKeyToLOUK, CKeyTaskType.ReadListSizes }, tasks.Select(task => task.TaskType).ToArray());
            // tasks[3] is the AddKeyToLOUK task and must carry key 6's UID 10.
            Assert.Equal(10, ((CKeyTaskAddKeyToLOUK)tasks[3].Data).ElectronicKeyUID);
        }

        [Fact]
        public void RevocationJobWithNoPendingMinusIsRefusedAndUnknownReasonsAreNotProcessed()
        {
            Cylinder cylinder = CylinderAndKey(AccessTypes.Get(AccessType.Plus, AccessType.OFF));
            JobProcessor processor = new JobProcessor();

            // Assert.Throws<Exception> passes only for an exception of exactly type Exception, not
            // a subclass. Side A holds Plus, not a pending Minus, so processing a removal must
            // fail and leave the access as it was.
            Assert.Throws<Exception>(() => processor.ProcessJob(PlannedJob(cylinder, JobType.Authorizations, JobReason.RemoveElectronicKeyPermission, LockchartAccessSide.A), 1));
            Assert.True(AccessOfKey(cylinder) == AccessTypes.Get(AccessType.Plus, AccessType.OFF));
            // A bare job with reason UpdateValidity is not handled by ProcessJob, which must
            // return false rather than throw.
            Assert.False(processor.ProcessJob(new Job { Reason = JobReason.UpdateValidity }, 1));
        }

        [Fact]
        public void CylinderAuditTrailEventsAreReadWithTheirDateCommandAndResult()
        {
            CylinderAndKey(AccessTypes.GetEmpty());
            // One 12-byte event of the dynamic key 7/8: device type, OID high and low words, date
            // (2023-05-17) and time (10:30:20) words and a fifth date byte, command, result.
            byte[] data = { 9, 7, 0, 8, 0, 0xB1, 0x2E, 0xCA, 0x53, 0, 0x42, 0x01 };

            // Cylinder ID 3 and a default filter are passed; the key group 7 and UID 8 in the
            // event bytes must resolve to key 5 made by CylinderAndKey.
            List<CylinderAuditTrailItem> events = new JobProcessorReadCylinderAuditTrail().ParseCylinderAuditTrailEvents(IDSystem, 3, data, new JobExtraDataAuditTrailFilter().Serialize(), LockchartAccessSide.A);

            CylinderAuditTrailItem item = Assert.Single(events);
            Assert.Equal(5, item.IDElectronicKey);
            Assert.Equal(new DateTime(2023, 5, 17, 10, 30, 20), item.DateTime);
            Assert.Equal(0x42, item.Command);
            Assert.Equal(0x01, item.CommandResult);
        }

        [Fact]
        public void KeyAccessReportListsTheInstalledCylindersTheKeyOpensWithTheirSide()
        {
            ICylindersService cylindersService = Get<ICylindersService>();
            cylindersService.DataLoaded = true;
            ElectronicKey key = new ElectronicKey { ID = 5, IDSystem = IDSystem };
            Get<IElectronicKeysService>().CreateElectronicKey(key);
            Accesses accesses = Get<IAccessesService>().CreateAccesses(IDSystem, AccessesKeyType.ElectronicKey, 5);
            // For cylinders 1 to 3 in turn: ON/OFF on an installed cylinder, ON/ON on a planned
            // one, OFF/Minus on an installed one.
            AccessTypes[] access = { AccessTypes.Get(AccessType.ON, AccessType.OFF), AccessTypes.Get(AccessType.ON, AccessType.ON), AccessTypes.Get(AccessType.OFF, AccessType.Minus) };
            CylinderStatus[] status = { CylinderStatus.Installed, CylinderStatus.Planned, CylinderStatus.Installed };
            for (int id = 1; id <= 3; id++)
            {
                // Cylinder ID, position and accesses index all take the loop counter, so access[id
                // - 1] lands at that cylinder's own index.
                cylindersService.CreateCylinder(new Cylinder { ID = id, IDSystem = IDSystem, Position = id, AccessesIndex = id, Type = CylinderType.EE, Status = status[id - 1],
                    COptionsA = new CLIQAPICOptions(new byte[0]), COptionsB = new CLIQAPICOptions(new byte[0]) });
                accesses.SetAccess(id, access[id - 1]);
            }
            Get<IAccessesService>().UpdateAccesses(accesses);

            // Only cylinder 1 may come back: cylinder 2 is planned, and cylinder 3 has OFF on side
            // A and Minus on side B; side A is where cylinder 1 opens.
            CylinderAccessItem item = Assert.Single(Get<IElectronicKeyActions>().GetCylinderAccessesForReports(key, true, false, true, false));

            Assert.Equal(1, item.IDCylinder);
            Assert.Equal(CylinderSide.ASide, item.Side);
        }

        [Fact]
        public void DemoSystemWithoutControllerReceivesNoJobsAndKeepsTheKeyJobsUnsent()
        {
            // No controller is created for system 100200, so each controller call below must fail
            // or return nothing.
            ProgramContext.Current.System.CurrentSystem = new SystemData() { ID = IDSystem, SystemNumber = "100200" };
            IControllerActions controllerActions = Get<IControllerActions>();
            ElectronicKey key = new ElectronicKey { ID = 6, IDSystem = IDSystem, CLIQFCode = CLIQAPIFCode.DynamicKey, DeviceType = KeyDeviceType.DynamicKey, BRISANIAGroup = 7, CLIQGroup = 7, CLIQUID = 9 };
            Get<IElectronicKeysService>().CreateElectronicKey(key);
            // Single requires that the validity job is the only dynamic-key job of the system.
            Get<IJobActions>().CreateElectronicKeyUpdateValidityJob(key, JobType.Validity, JobReason.UpdateValidity, null);
            Job job = Get<IJobActions>().GetDynamicKeyJobsBySystem(IDSystem).Single();
            // The status is kept to show that the failed send leaves the job unchanged.
            JobStatus status = job.Status;

            // The card of a controller with no address asks its status.
            Assert.False(controllerActions.GetControllerStatusAsync().Result.Alive);
            // Receiving must yield no jobs and file no received-task notifications for the system.
            Assert.Empty(controllerActions.ReceiveJobsFromController(true).Result);
            Assert.Equal(0, Get<IControllerTaskReceivedNotificationsService>().CountNotifications(IDSystem));
            Assert.False(controllerActions.SendJobsToControllerAsync(new ObservableCollection<Job>() { job }, false).Result);
            Assert.Equal(status, Get<IJobActions>().GetDynamicKeyJobsBySystem(IDSystem).Single().Status);
        }

        [Fact]
        public void HandedInElectronicKeyGoesBackToStockWithoutHolderAndClosesItsHandOut()
        {
            // The hand-in runs with a stored current system, a default configuration, a signed-in
            // supervisor and a CKey in the context.
            SystemData system = new SystemData() { ID = IDSystem, SystemNumber = "100200" };
            Get<ISystemsService>().DataLoaded = true;
            Get<ISystemsService>().CreateSystemExtended(system);
            ProgramContext.Current.System.CurrentSystem = system;
            Get<IConfigurationService>().UpdateConfiguration(new Configuration());
            ProgramContext.Current.Authentication.AuthenticatedUser = new User { ID = 1, IDSystem = IDSystem, Role = UserRole.Supervisor };
            ProgramContext.Current.Authentication.AuthenticatedCKey = new CKey { ID = 9, IDSystem = IDSystem };
            IPersonsService personsService = Get<IPersonsService>();
            personsService.DataLoaded = true;
            // Person 4 holds key 6 under the marking K-6, which the hand-in must clear to an empty
            // string.
            personsService.CreatePerson(new Person { ID = 4, IDSystem = IDSystem, KeyMarking = "K-6" });
            Get<IElectronicKeysService>().CreateElectronicKey(new ElectronicKey { ID = 6, IDSystem = IDSystem, Status = KeyStatus.HandedOut, IDKeyHolder = 4 });
            // Hand-out 3 links key 6 to person 4; the hand-in refers to it only by IDHandOut.
            Get<IHandOutsService>().CreateHandOut(new HandOut { ID = 3, IDSystem = IDSystem, KeyType = HandOutKeyType.ElectronicKey, IDKey = 6, IDPerson = 4, PersonType = HandOutPersonType.Employee });
            HandIn handIn = new HandIn { IDSystem = IDSystem, IDHandOut = 3 };

            Assert.True(Get<IHandInActions>().HandInElectronicKey(handIn, false, true));

            ElectronicKey key = Get<IElectronicKeysService>().GetElectronicKeyByID(IDSystem, 6);
            Assert.Equal(KeyStatus.InStock, key.Status);
            // 0 means the key has no holder.
            Assert.Equal(0, key.IDKeyHolder);
            // Both the key and hand-out 3 must carry the ID that handIn holds after the call.
            Assert.Equal(handIn.ID, key.IDHandIn);
            Assert.Equal(handIn.ID, Get<IHandOutsService>().GetHandOutByID(IDSystem, 3).IDHandIn);
            Assert.Equal("", personsService.GetPersonByID(IDSystem, 4).KeyMarking);
        }

        [Fact]
        public void ProcessedKeyGroupGrantProgramsThePendingPlusOfTheGroupAndOfItsKeys()
        {
            ProgramContext.Current.Authentication.AuthenticatedCKey = new CKey { ID = 9, IDSystem = IDSystem };
            Get<IKeyGroupsService>().DataLoaded = true;
            Get<IKeyGroupsService>().CreateKeyGroup(new KeyGroup { ID = 10, IDSystem = IDSystem });
            Cylinder cylinder = CylinderAndKey(AccessTypes.Get(AccessType.OFF, AccessType.ON_Plus));
            ElectronicKey key = Get<IElectronicKeysService>().GetElectronicKeyByID(IDSystem, 5);
            // Key 5 is moved into group 10 and saved, so the group job also reaches it.
            key.IDKeyGroup = 10;
            Get<IElectronicKeysService>().UpdateEntity(key);
            Accesses groupAccesses = Get<IAccessesService>().CreateAccesses(IDSystem, AccessesKeyType.KeyGroup, 10);
            groupAccesses.SetAccess(cylinder.AccessesIndex, AccessTypes.Get(AccessType.OFF, AccessType.Plus));
            Get<IAccessesService>().UpdateAccesses(groupAccesses);
            // Element ID 10 here is the key group, not a key, and no extra data is passed.
            Get<IJobActions>().CreateCylinderJob(cylinder, JobType.Authorizations, JobReason.AddKeyGroupPermission, 10, LockchartAccessSide.B);
            Job job = Get<ICylinderJobsService>().GetPlannedJobsByCylinder(cylinder, LockchartAccessSide.B).Single();

            // Processing on side B must turn the group's OFF/Plus into OFF/ON and key 5's
            // OFF/ON_Plus into OFF/ON_ON.
            Assert.True(new JobProcessor().ProcessJob(job, 1));

            Assert.True(Get<IAccessesService>().GetAccessesByID(IDSystem, AccessesKeyType.KeyGroup, 10).GetAccess(cylinder.AccessesIndex) == AccessTypes.Get(AccessType.OFF, AccessType.ON));
            Assert.True(AccessOfKey(cylinder) == AccessTypes.Get(AccessType.OFF, AccessType.ON_ON));
        }

        [Fact]
        public void ControllerIsCalledAtTheAddressItsCardSet()
        {
            ProgramContext.Current.System.CurrentSystem = new SystemData() { ID = IDSystem, SystemNumber = "100200" };
            Get<IControllersService>().DataLoaded = true;
            // The stored address uses the reserved .invalid domain, which never resolves, so the
            // request can reach the listener only through the URL base set below.
            Get<IControllersService>().CreateController(new Controller { IDSystem = IDSystem, UseCustomIP = true, IPAddress = "controller.invalid", Port = "4443" });
            // Binding to port 0 lets the system pick a free port, which is read and released for
            // the HttpListener to take.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add("http://localhost:" + port + "/api/");
                listener.Start();
                // As the controller card sets it for a custom address.
                RestCaller.URLBase = "http://localhost:" + port + "/api";
                Task<HttpListenerContext> received = listener.GetContextAsync();

                Task call = Get<IControllersService>().GetControllerVersionAsync();

                Assert.True(received.Wait(10000));
                // Closing the response lets the pending version call finish; its outcome is not
                // checked.
                received.Result.Response.Close();
                Assert.Equal("/api/controller/version", received.Result.Request.Url.AbsolutePath);
                call.Wait(10000);
            }
            // URLBase is static, so it is cleared for the tests that follow.
            RestCaller.URLBase = null;
        }

        [Fact]
        public void RemotePDConfigurationFileHoldsItsConfigurationCode()
        {
            ProgramContext.Current.System.CurrentSystem = new SystemData() { ID = IDSystem, SystemNumber = "100200" };
            Configuration configuration = new Configuration();
            // The Generic code is stored in the configuration that the file content is built from.
            configuration.AACode.Value = CLIQAACode.Generic;
            Get<IConfigurationService>().UpdateConfiguration(configuration);
            // GetTempFileName creates an empty file that the private callback, reached below by
            // reflection, writes into; renaming that method or changing its parameters makes the
            // call fail, and any exception it throws arrives wrapped in TargetInvocationException.
            string fileName = Path.GetTempFileName();

            // The save dialog and the progress view that runs the writing need WPF; the writing is run directly.
            typeof(RemotePDActions).GetMethod("GenerateConfigFileCallback", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Get<IRemotePDActions>(), new object[] { new RemotePD { Type = RemotePDType.WallPD, CLIQGroup = 7, CLIQUID = 1001 }, fileName });

            // The file text joins its fields with underscores; system number 100200, group 7 and
            // UID 1001 appear in it.
            Assert.Equal("1_100200_38_7_1001_h", File.ReadAllText(fileName));
        }
    }
}
