using System.IO;
using System.Linq;
using System.Reflection;
using ElvoTor.Actions;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.FileFormats.Backup;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Managers.Reports;
using ElvoTor.Managers.Reports.DataModel;
using ElvoTor.Managers.Reports.Interfaces;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Parameters.Lockchart;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;
using ElvoTor.ViewModels.Fragments.Lockchart;
using ElvoTor.ViewModels.Views.General;
using ElvoTor.ViewModels.Views.Lockchart;
using Xunit;

namespace ElvoTor.Tests
{
    /// <summary>
    /// The lockchart tab in demo mode, through its view model as the fragment creates it: the
    /// keys against the cylinders, a click on a cell in cylinder edit mode, and the autofill.
    /// </summary>
    [Collection("ServiceLocator")]
    public class LockchartTests
    {
        /// <summary>
        /// ID of the system that every fixture, lookup and job query uses.
        /// </summary>
        private const int IDSystem = 1;

        public LockchartTests()
        {
            // Demo mode is started before the context is set, and user 2 gets an empty
            // configuration, which the flipped test later changes.
            DemoModeTests.StartDemoMode();
            ProgramContext.Current.System.CurrentSystem = new SystemData() { ID = IDSystem, SystemNumber = "100200" };
            // A master CKey is set as the authenticated CKey alongside user 2.
            ProgramContext.Current.Authentication.AuthenticatedCKey = new CKey() { Type = CKeyType.Master };
            ProgramContext.Current.Authentication.AuthenticatedUser = new User { ID = 2, IDSystem = IDSystem };
            Get<IUserConfigurationService>().UpdateUserConfiguration(IDSystem, 2, new UserConfiguration());
            // NextIDJob is set for the jobs the clicks plan, and the DataLoaded flags are set
            // before any entity is created.
            Get<ISystemCountersService>().SetDemoSystemCounters(new SystemCounters() { IDSystem = IDSystem, NextIDJob = 1 });
            Get<ISystemCountersService>().DataLoaded = true;
            Get<ICylindersService>().DataLoaded = true;
            Get<ICylinderGroupsService>().DataLoaded = true;
            Get<IAccessesService>().DataLoaded = true;
            Get<IKeyLinesService>().DataLoaded = true;
            Get<IKeyGroupsService>().DataLoaded = true;
            Get<IElectronicKeysService>().DataLoaded = true;

            // The key line counts one group and the group counts one key, matching group 10 and
            // key 6 created under them.
            Get<IKeyLinesService>().CreateKeyLine(new KeyLine { ID = 1, IDSystem = IDSystem, Name = "Line", KeyGroupQty = 1 });
            Get<IKeyGroupsService>().CreateKeyGroup(new KeyGroup { ID = 10, IDSystem = IDSystem, IDKeyLine = 1, Name = "Group", ElectronicKeyQty = 1, CLIQGroup = 3 });
            Get<IElectronicKeysService>().CreateElectronicKey(new ElectronicKey { ID = 6, IDSystem = IDSystem, IDKeyLine = 1, IDKeyGroup = 10, Name = "Anna's key", ProgrammedMode = CLIQAPIProgrammingMode.Functional, CLIQGroup = 2, CLIQUID = 6 });
            // Access records exist for group 10 and key 6; the report test sets key 6's entry for
            // cylinder 2 in the second of them.
            Get<IAccessesService>().CreateAccesses(IDSystem, AccessesKeyType.KeyGroup, 10);
            Get<IAccessesService>().CreateAccesses(IDSystem, AccessesKeyType.ElectronicKey, 6);
        }

        private static T Get<T>()
        {
            return ServiceLocator.Current.GetService<T>();
        }

        /// <summary>
        /// Position and AccessesIndex both take the ID, so cylinders sort by ID and cylinder 2's
        /// access is addressed by index 2. Both sides are Functional, with group 1 and UIDs of id
        /// and id+100, so IsProgrammed holds for each side. A test turns a side off by changing it
        /// on the returned object.
        /// </summary>
        private static Cylinder NewCylinder(int id, CylinderType type, string name, int idCylinderGroup = 0)
        {
            Cylinder cylinder = new Cylinder
            {
                ID = id, IDSystem = IDSystem, Name = name, Type = type, Position = id, AccessesIndex = id, IDCylinderGroup = idCylinderGroup, Status = CylinderStatus.Installed,
                COptionsA = new CLIQAPICOptions(new byte[0]), COptionsB = new CLIQAPICOptions(new byte[0]),
                ProgrammedModeA = CLIQAPIProgrammingMode.Functional, CLIQGroupA = 1, CLIQUIDA = id,
                ProgrammedModeB = CLIQAPIProgrammingMode.Functional, CLIQGroupB = 1, CLIQUIDB = id + 100
            };
            Get<ICylindersService>().CreateCylinder(cylinder);
            return cylinder;
        }

        /// <summary>
        /// The lockchart as the fragment creates it, with its key nodes opened (Shift+F8).
        /// </summary>
        private static ViewModelFragmentLockchart OpenLockchart()
        {
            ViewModelFragmentLockchart viewModel = Get<IViewModelManager>().CreateViewModel<ViewModelFragmentLockchart>();
            viewModel.OpenCloseKeyNodesCommand.Execute(null);
            return viewModel;
        }

        /// <summary>
        /// Key names must be unique among the rows, since Single throws otherwise, and the half
        /// becomes the command's parameter. Click assumes keys as rows, so the flipped test selects
        /// its cell by hand.
        /// </summary>
        private static void Click(ViewModelFragmentLockchart viewModel, string keyName, int idCylinder, LockchartAccessSide half)
        {
            viewModel.SelectedVerticalItem = viewModel.VerticalItems.Cast<KeyListItemAdapter>().Single(item => item.Name == keyName);
            viewModel.SelectedHorizontalItem = viewModel.HorizontalItems.Cast<CylinderListItemAdapter>().Single(item => item.ID.ID == idCylinder);
            viewModel.ChangeAccessCommand.Execute(half);
        }

        /// <summary>
        /// Returns both halves of the cell, from which tests read A and B.
        /// </summary>
        private static AccessTypes CellOf(ViewModelFragmentLockchart viewModel, string keyName, int idCylinder)
        {
            return viewModel.GetAccess(viewModel.VerticalItems.Cast<KeyListItemAdapter>().Single(item => item.Name == keyName),
                viewModel.HorizontalItems.Cast<CylinderListItemAdapter>().Single(item => item.ID.ID == idCylinder));
        }

        /// <summary>
        /// Gives the authorizations job planned for that cylinder, reason, key and side, or null
        /// when none is planned.
        /// </summary>
        private static Job JobOf(int idCylinder, JobReason reason, int idKey, LockchartAccessSide side)
        {
            return Get<ICylinderJobsService>().GetCylinderJob(IDSystem, idCylinder, JobType.Authorizations, reason, idKey, side);
        }

        /// <summary>
        /// Cylinder 4 belongs to group 3, so with cylinder nodes closed the columns are cylinder 1
        /// and group 3, and opening them puts 4 after its group. Closing the key nodes then leaves
        /// only the key line row.
        /// </summary>
        [Fact]
        public void LockchartShowsTheKeyTreeAgainstTheCylinderTreeAndOpensAndClosesTheirNodes()
        {
            NewCylinder(1, CylinderType.EE, "Door");
            NewCylinder(4, CylinderType.E_, "Gate", 3);
            Get<ICylinderGroupsService>().CreateCylinderGroup(new CylinderGroup { ID = 3, IDSystem = IDSystem, Position = 3, CylinderQty = 1 });

            ViewModelFragmentLockchart viewModel = OpenLockchart();

            Assert.Equal(new[] { "Line", "Group", "Anna's key" }, viewModel.VerticalItems.Cast<KeyListItemAdapter>().Select(item => item.Name).ToArray());
            Assert.Equal(new[] { 1, 3 }, viewModel.HorizontalItems.Cast<CylinderListItemAdapter>().Select(item => item.ID.ID).ToArray());
            viewModel.OpenCloseCylinderNodesCommand.Execute(null);
            Assert.Equal(new[] { 1, 3, 4 }, viewModel.HorizontalItems.Cast<CylinderListItemAdapter>().Select(item => item.ID.ID).ToArray());
            viewModel.OpenCloseCylinderNodesCommand.Execute(null);
            viewModel.OpenCloseKeyNodesCommand.Execute(null);
            Assert.Equal(new[] { 1, 3 }, viewModel.HorizontalItems.Cast<CylinderListItemAdapter>().Select(item => item.ID.ID).ToArray());
            Assert.Equal(new[] { "Line" }, viewModel.VerticalItems.Cast<KeyListItemAdapter>().Select(item => item.Name).ToArray());
        }

        /// <summary>
        /// A click on the empty B half marks it Plus, plans the cylinder and files an
        /// add-permission job for key 6 on side B.
        /// </summary>
        [Fact]
        public void ClickOnAnEmptyCellGivesTheAccessAndPlansTheJob()
        {
            Cylinder cylinder = NewCylinder(1, CylinderType.EE, "Door");
            ViewModelFragmentLockchart viewModel = OpenLockchart();

            Click(viewModel, "Anna's key", 1, LockchartAccessSide.B);

            Assert.Equal(AccessType.Plus, CellOf(viewModel, "Anna's key", 1).B);
            Assert.Equal(JobElementStatus.CylinderPlanned, cylinder.JobElementStatus);
            Assert.NotNull(JobOf(1, JobReason.AddElectronicKeyPermission, 6, LockchartAccessSide.B));
        }

        /// <summary>
        /// The second click on the same half undoes the first: the half reads OFF and neither a
        /// plan nor a job is left.
        /// </summary>
        [Fact]
        public void SecondClickOnTheCellTakesTheAccessBack()
        {
            Cylinder cylinder = NewCylinder(1, CylinderType.EE, "Door");
            ViewModelFragmentLockchart viewModel = OpenLockchart();

            Click(viewModel, "Anna's key", 1, LockchartAccessSide.A);
            Click(viewModel, "Anna's key", 1, LockchartAccessSide.A);

            Assert.Equal(AccessType.OFF, CellOf(viewModel, "Anna's key", 1).A);
            Assert.Equal(JobElementStatus.None, cylinder.JobElementStatus);
            Assert.Null(JobOf(1, JobReason.AddElectronicKeyPermission, 6, LockchartAccessSide.A));
        }

        [Fact]
        public void ClickOnAnUnprogrammedSideIsRefused()
        {
            // Side B is made unprogrammed on the created object before the grid is opened.
            Cylinder cylinder = NewCylinder(1, CylinderType.EE, "Door");
            cylinder.ProgrammedModeB = CLIQAPIProgrammingMode.None;
            ViewModelFragmentLockchart viewModel = OpenLockchart();

            // The refusal is told in a message dialog, which needs WPF.
            Record.Exception(() => Click(viewModel, "Anna's key", 1, LockchartAccessSide.B));

            // Both halves stay empty and nothing is planned.
            Assert.True(CellOf(viewModel, "Anna's key", 1).IsEmpty());
            Assert.Equal(JobElementStatus.None, cylinder.JobElementStatus);
        }

        /// <summary>
        /// On a _E cylinder, a click on half A is expected to land on side B, with A left None.
        /// </summary>
        [Fact]
        public void ClickOnASingleCylinderTakesItsOneSideWhicheverHalfIsClicked()
        {
            NewCylinder(1, CylinderType._E, "Back door");
            ViewModelFragmentLockchart viewModel = OpenLockchart();

            Click(viewModel, "Anna's key", 1, LockchartAccessSide.A);

            Assert.Equal(AccessType.None, CellOf(viewModel, "Anna's key", 1).A);
            Assert.Equal(AccessType.Plus, CellOf(viewModel, "Anna's key", 1).B);
            Assert.NotNull(JobOf(1, JobReason.AddElectronicKeyPermission, 6, LockchartAccessSide.B));
        }

        /// <summary>
        /// A click on the group row gives Plus to the group and to its key, but the job is filed
        /// for group 10 as a group permission.
        /// </summary>
        [Fact]
        public void ClickOnAKeyGroupCellGivesTheAccessToTheGroupAndItsKeys()
        {
            NewCylinder(1, CylinderType.E_, "Gate");
            ViewModelFragmentLockchart viewModel = OpenLockchart();

            Click(viewModel, "Group", 1, LockchartAccessSide.A);

            Assert.Equal(AccessType.Plus, CellOf(viewModel, "Group", 1).A);
            Assert.Equal(AccessType.Plus, CellOf(viewModel, "Anna's key", 1).A);
            Assert.NotNull(JobOf(1, JobReason.AddKeyGroupPermission, 10, LockchartAccessSide.A));
        }

        [Fact]
        public void FlippedLockchartHasTheCylindersAsRowsAndTheirCellsStillChangeOnAClick()
        {
            NewCylinder(1, CylinderType.EE, "Door");
            // Flipped is set before the grid is built, so cylinders become the rows and keys the
            // columns.
            Get<IUserConfigurationService>().UserConfiguration.Lockchart.Flipped = true;
            ViewModelFragmentLockchart viewModel = OpenLockchart();

            viewModel.SelectedVerticalItem = viewModel.VerticalItems.Cast<CylinderListItemAdapter>().Single();
            viewModel.SelectedHorizontalItem = viewModel.HorizontalItems.Cast<KeyListItemAdapter>().Single(item => item.Name == "Anna's key");
            viewModel.ChangeAccessCommand.Execute(LockchartAccessSide.A);

            // GetAccess takes the selected row and column items in their flipped order.
            Assert.Equal(AccessType.Plus, viewModel.GetAccess(viewModel.SelectedVerticalItem, viewModel.SelectedHorizontalItem).A);
        }

        [Fact]
        public void SearchShowsTheCylindersNamedAndEveryKeyWhereNoKeyIsNamed()
        {
            NewCylinder(1, CylinderType.EE, "Door");
            NewCylinder(2, CylinderType.E_, "Gate");
            ViewModelFragmentLockchart viewModel = OpenLockchart();

            // Lowercase gate finds Gate. No key is named gate, so all three key rows stay, and
            // clearing the text brings both cylinders back.
            viewModel.SearchTextLabel = "gate";

            Assert.Equal(new[] { 2 }, viewModel.HorizontalItems.Cast<CylinderListItemAdapter>().Select(item => item.ID.ID).ToArray());
            Assert.Equal(3, viewModel.VerticalItems.Count);
            viewModel.SearchTextLabel = "";
            Assert.Equal(2, viewModel.HorizontalItems.Count);
        }

        /// <summary>
        /// Mirrors the three settings NewCylinder gives each side: Functional mode, and a group and
        /// UID above zero.
        /// </summary>
        private static bool IsProgrammed(Cylinder cylinder, LockchartAccessSide side)
        {
            return side == LockchartAccessSide.A
                ? cylinder.ProgrammedModeA == CLIQAPIProgrammingMode.Functional && cylinder.CLIQGroupA > 0 && cylinder.CLIQUIDA > 0
                : cylinder.ProgrammedModeB == CLIQAPIProgrammingMode.Functional && cylinder.CLIQGroupB > 0 && cylinder.CLIQUIDB > 0;
        }

        [Fact]
        public void LockchartReportListsTheRowsAndColumnsChosenInItsSettingsByNameAndTakesThem()
        {
            NewCylinder(1, CylinderType.EE, "Door");
            NewCylinder(2, CylinderType.EE, "Gate");
            NewCylinder(3, CylinderType.EE, "Hall");
            // Cylinder 2 is Gate, and key 6's access on it is set to ON on both sides, which the
            // report shows as ON/ON.
            Get<IAccessesService>().GetAccessesByID(IDSystem, AccessesKeyType.ElectronicKey, 6).SetAccess(2, AccessTypes.Get(AccessType.ON, AccessType.ON));

            // The settings view needs WPF; the menu hands on the lockchart before it opens it.
            Record.Exception(() => Get<IViewModelManager>().CreateViewModel<ViewModelMain>("TestView").LockchartReportCommand.Execute(null));
            // The settings view model finds the lockchart that the menu command left. With FromTo
            // and InitialYPoint 2, the expected headers begin at the second cylinder, Gate, so
            // Door is left out.
            ViewModelLockchartReportSettings settings = Get<IViewModelManager>().CreateViewModel<ViewModelLockchartReportSettings>("TestView");
            settings.FromToChecked = true;
            settings.InitialYPoint = 2;
            // Its Generate button reads the focused text box, which needs WPF, then leaves the
            // points chosen; the report is made of them.
            Get<IParameterManager>().AddParameter(new LockchartReportResultParameter(settings.InitialYPoint, settings.FinalYPoint, settings.InitialXPoint, settings.FinalXPoint));
            // LockchartTable is private, so it is called by reflection on the registered report
            // manager.
            ReportTable report = (ReportTable)typeof(ReportManager).GetMethod("LockchartTable", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Get<IReportManager>(), null);

            Assert.Equal(new[] { "", "Gate", "Hall" }, report.Headers);
            // No key line row appears; the key row shows ON/ON under Gate and a blank under Hall.
            Assert.Equal(new[] { new[] { "Group", "", "" }, new[] { "Anna's key", "ON/ON", "" } }, report.Rows.Select(row => row.ToArray()));
            // Building the table takes the result parameter out of the parameter manager.
            Assert.False(Get<IParameterManager>().ExistsParameter<LockchartReportResultParameter>());
        }

        [Fact]
        public void AutofillGivesTheAreaChosenInItsDialogTheAccessAndCancelGivesNone()
        {
            // Demo mode is started again so the demo file replaces the constructor's fixture; the
            // file must hold exactly one system.
            DemoModeTests.StartDemoMode();
            new FMBImporter().LoadDemoData(Path.Combine(Get<ILocationManager>().GetExeLocation(), "DemoData.fmb"), new ProtectedString("demo"));
            SystemData system = Get<ISystemsService>().GetSystems().Single();
            ProgramContext.Current.System.CurrentSystem = system;
            ProgramContext.Current.Authentication.AuthenticatedUser = new User { ID = 1, IDSystem = system.ID };
            ViewModelFragmentLockchart lockchart = OpenLockchart();
            lockchart.OpenCloseCylinderNodesCommand.Execute(null);
            // The demo data must give two electronic keys and two cylinders with at least one
            // programmed side; their first pair becomes the selected cell.
            KeyListItemElectronicKeyAdapter[] keys = lockchart.VerticalItems.OfType<KeyListItemElectronicKeyAdapter>().ToArray();
            CylinderListItemCylinderAdapter[] cylinders = lockchart.HorizontalItems.OfType<CylinderListItemCylinderAdapter>()
                .Where(item => IsProgrammed(item.UnderlyingCylinder, LockchartAccessSide.A) || IsProgrammed(item.UnderlyingCylinder, LockchartAccessSide.B)).ToArray();
            Assert.Equal(2, keys.Length);
            Assert.Equal(2, cylinders.Length);
            lockchart.SelectedVerticalItem = keys[0];
            lockchart.SelectedHorizontalItem = cylinders[0];

            // The dialog and the progress view need WPF: the command hands the dialog the lockchart
            // before it, and the autofill's work is run directly.
            Record.Exception(() => lockchart.AutoFillAccessesCommand.Execute(null));
            ViewModelLockchartAutoFillAccesses dialog = Get<IViewModelManager>().CreateViewModel<ViewModelLockchartAutoFillAccesses>("TestView");
            // Closing the dialog without OK leaves no result parameter.
            dialog.CloseViewCommand.Execute(dialog.CloseViewCommandParams);
            Assert.False(Get<IParameterManager>().ExistsParameter<LockchartAutoFillAccessesResultParameter>());

            Record.Exception(() => lockchart.AutoFillAccessesCommand.Execute(null));
            dialog = Get<IViewModelManager>().CreateViewModel<ViewModelLockchartAutoFillAccesses>("TestView");
            // The dialog starts from the selected cell, and the area is widened to the last key
            // and the last cylinder before OK.
            Assert.Same(keys[0], dialog.FirstRow);
            Assert.Same(cylinders[0], dialog.FirstColumn);
            dialog.LastRow = keys[1];
            dialog.LastColumn = cylinders[1];
            dialog.OKCommand.Execute(null);
            // The private thread function does the autofill here, called directly on the
            // registered actions, with anything it throws swallowed.
            Record.Exception(() => typeof(LockchartActions).GetMethod("AutofillAccessesThreadFunction", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Get<ILockchartActions>(), null));

            foreach (KeyListItemElectronicKeyAdapter key in keys)
            {
                foreach (CylinderListItemCylinderAdapter cylinder in cylinders)
                {
                    // Only programmed sides are checked.
                    foreach (LockchartAccessSide side in new[] { LockchartAccessSide.A, LockchartAccessSide.B }.Where(side => IsProgrammed(cylinder.UnderlyingCylinder, side)))
                    {
                        // A side that opened already keeps its ON; the others ask for the access (the
                        // dynamic key in two steps).
                        AccessType access = side == LockchartAccessSide.A ? lockchart.GetAccess(key, cylinder).A : lockchart.GetAccess(key, cylinder).B;
                        Assert.Contains(access, new[] { AccessType.ON, AccessType.Plus, AccessType.ON_ON, AccessType.OFF_Plus });
                        // A job must exist exactly where the side was asked for, shown as Plus or
                        // OFF_Plus; ON and ON_ON plan no job.
                        Assert.Equal(access == AccessType.Plus || access == AccessType.OFF_Plus, Get<ICylinderJobsService>().GetCylinderJob(system.ID, cylinder.ID.ID, JobType.Authorizations, JobReason.AddElectronicKeyPermission, key.ID.ID, side) != null);
                    }
                }
            }
        }
    }
}
