/*
 * Builds a fresh demo-mode service locator before each test and clears the static references that
 * the electronic key and cylinder lazy finders hold, so they look their services up again. The
 * test then stores a cylinder, a dynamic key with an access on that cylinder, and one planned
 * authorization job for side B. It checks that the job list view model's task count follows the
 * job's selection flag.
 */
using System;
using System.Linq;
using System.Reflection;
using ElvoTor.Actions.Interfaces;
using ElvoTor.AppFlow;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.LazyFinders;
using ElvoTor.ViewModels.Views.Jobs;
using Xunit;

namespace ElvoTor.Tests
{
    /// <summary>
    /// The messages that jobs send each other through the message manager, in demo mode: the
    /// sender's change reaches the subscriber that waits for it.
    /// </summary>
    [Collection("ServiceLocator")]
    public class MessagesTests
    {
        /// <summary>
        /// System ID shared by the current system, the cylinder, the key and the accesses row; the
        /// lookups below match on it.
        /// </summary>
        private const int IDSystem = 1;

        public MessagesTests()
        {
            AppController appController = new AppController();
            appController.RegisterManagers();
            appController.RegisterDemoModeManagers();
            appController.RegisterDemoModeTransceivers();
            appController.RegisterServices();
            appController.RegisterActions();

            // The lazy finders keep the first services they find; these tests register new ones.
            foreach (Type finder in new[] { typeof(ElectronicKeyLazyFinder), typeof(CylinderLazyFinder) })
            {
                // Only static non-public fields of reference type are set to null, which makes
                // each finder resolve its services again from the locator this constructor just
                // filled.
                foreach (FieldInfo field in finder.GetFields(BindingFlags.NonPublic | BindingFlags.Static).Where(field => !field.FieldType.IsValueType))
                {
                    field.SetValue(null, null);
                }
            }
        }

        private static T Get<T>()
        {
            return ServiceLocator.Current.GetService<T>();
        }

        [Fact]
        public void SelectingACylinderJobAddsItsTasksToTheJobListCountAndUnselectingTakesThemOff()
        {
            ProgramContext.Current.System.CurrentSystem = new SystemData() { ID = IDSystem, SystemNumber = "100200" };
            Get<ICylindersService>().DataLoaded = true;
            Cylinder cylinder = new Cylinder { ID = 3, IDSystem = IDSystem, Position = 3, AccessesIndex = 3, CLIQFCode = CLIQAPIFCode.NormalLock,
                BRISANIAGroupA = 20, CLIQUIDA = 21, BRISANIAGroupB = 22, CLIQUIDB = 23,
                COptionsA = new CLIQAPICOptions(new byte[] { 0, 1 }), COptionsB = new CLIQAPICOptions(new byte[] { 0, 1 }) };
            Get<ICylindersService>().CreateCylinder(cylinder);
            Get<IElectronicKeysService>().CreateElectronicKey(new ElectronicKey { ID = 5, IDSystem = IDSystem, CLIQFCode = CLIQAPIFCode.DynamicKey, DeviceType = KeyDeviceType.DynamicKey, BRISANIAGroup = 7, CLIQGroup = 7, CLIQUID = 8 });
            Accesses accesses = Get<IAccessesService>().CreateAccesses(IDSystem, AccessesKeyType.ElectronicKey, 5);
            // Writes the combined OFF and Plus value at the slot given by the cylinder's
            // AccessesIndex (3), then stores the row for key 5 back through the service.
            accesses.SetAccess(cylinder.AccessesIndex, AccessTypes.Get(AccessType.OFF, AccessType.Plus));
            Get<IAccessesService>().UpdateAccesses(accesses);
            Get<IJobActions>().CreateCylinderJob(cylinder, JobType.Authorizations, JobReason.AddElectronicKeyPermission, 5, LockchartAccessSide.B, null);
            // Single throws unless exactly one planned job exists for this cylinder on side B.
            Job job = Get<ICylinderJobsService>().GetPlannedJobsByCylinder(cylinder, LockchartAccessSide.B).Single();
            ViewModelJobList jobList = new ViewModelJobList();

            // Selecting twice must not count the tasks twice: the count is 2 after the first set,
            // still 2 after the second, and 0 once the job is unselected.
            job.Selected = true;
            int selectedTasks = jobList.SelectedNumTasks;
            job.Selected = true;
            int selectedAgain = jobList.SelectedNumTasks;
            job.Selected = false;

            // Adding the key to the list of side B, then reading the list sizes.
            Assert.Equal(2, selectedTasks);
            Assert.Equal(2, selectedAgain);
            Assert.Equal(0, jobList.SelectedNumTasks);
            jobList.Dispose();
        }
    }
}
