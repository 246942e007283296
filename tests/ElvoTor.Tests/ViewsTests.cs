/*
 * Tests the application's view models without showing any window. The constructor registers the
 * demo-mode managers, services and actions and runs before every test. Each test then seeds
 * records through the service locator, opens a view model through the view-model manager and
 * drives its commands. Its asserts read the parameters the view leaves in the parameter manager,
 * or the records the services now hold. Where a step reaches a WPF dialog, Record.Exception
 * swallows the failure there and the test checks the state stored before that point. Progress
 * dialogs report their closing to a recording subclass, and steps that normally follow WPF dialogs
 * are invoked by reflection.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Threading;
using ElvoTor.Actions;
using ElvoTor.Actions.Interfaces;
using ElvoTor.AppFlow;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Commands;
using ElvoTor.DataModel.Lists.AuditTrailList;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.Notifications;
using ElvoTor.DataModel.Lists.RemoteList;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.DataModel.SubModel.Configuration;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Managers.Notifications.Interfaces;
using ElvoTor.Managers.Reports.Interfaces;
using ElvoTor.Messages.Main;
using ElvoTor.Parameters.HandOutIn;
using ElvoTor.Types.Notifications;
using ElvoTor.ViewModels.Views.CKeys;
using ElvoTor.ViewModels.Views.Notifications;
using ElvoTor.Parameters.AuditTrail;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Lockchart;
using ElvoTor.Types.HandOutIn;
using ElvoTor.Types.User;
using ElvoTor.ViewModels.Fragments.Lockchart;
using ElvoTor.ViewModels.Fragments.Settings;
using ElvoTor.ViewModels.Views.AuditTrail;
using ElvoTor.ViewModels.Views.General;
using ElvoTor.ViewModels.Views.HandIn;
using ElvoTor.ViewModels.Views.Lockchart;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Parameters.Cards;
using ElvoTor.Parameters.HandOutInTextTemplates;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Configuration;
using ElvoTor.Parameters.KeyBrokenLost;
using ElvoTor.Parameters.Progress;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Keys;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.LazyFinders;
using ElvoTor.ViewModels.Views.HandOutInTextTemplates;
using ElvoTor.ViewModels.Views.KeyBrokenLost;
using ElvoTor.ViewModels.Views.Persons;
using ElvoTor.ViewModels.Views.Remote;
using Xunit;

namespace ElvoTor.Tests
{
    /// <summary>
    /// Every test here reads and replaces the process-wide ServiceLocator.Current and
    /// ProgramContext.Current, so the class joins the "ServiceLocator" collection; xUnit runs the
    /// tests of one collection one after another, never side by side.
    /// </summary>
    [Collection("ServiceLocator")]
    public class ViewsTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for every test method, so this setup repeats
        /// before each test and each test starts from its own freshly registered managers, services
        /// and actions.
        /// </summary>
        public ViewsTests()
        {
            // The registrations run in this order: general managers, then demo-mode managers and
            // transceivers, then services and actions.
            AppController appController = new AppController();
            appController.RegisterManagers();
            appController.RegisterDemoModeManagers();
            appController.RegisterDemoModeTransceivers();
            appController.RegisterServices();
            appController.RegisterActions();

            // The current system carries IDSystem, the same ID every record seeded below is given,
            // so the services' per-system lookups find those records.
            ProgramContext.Current.System.CurrentSystem = new SystemData() { ID = IDSystem, SystemNumber = "100200" };
            // Only these three services are flagged here; tests that seed users, hand-ins, C-Keys,
            // persons, key groups or mechanical keys set the same flag on those services
            // themselves before creating records.
            ServiceLocator.Current.GetService<ICylindersService>().DataLoaded = true;
            ServiceLocator.Current.GetService<IAccessesService>().DataLoaded = true;
            ServiceLocator.Current.GetService<IElectronicKeysService>().DataLoaded = true;

            // The lazy finders keep the first services they find; these tests register new ones.
            foreach (Type finder in new[] { typeof(CylinderLazyFinder), typeof(HandOutLazyFinder), typeof(PersonLazyFinder) })
            {
                // Only static non-public fields of reference type are cleared; value-type static
                // fields keep their values.
                foreach (FieldInfo field in finder.GetFields(BindingFlags.NonPublic | BindingFlags.Static).Where(field => !field.FieldType.IsValueType))
                {
                    // The target is null because the fields are static; dropping the cached
                    // references makes each finder look its services up again among the ones this
                    // test registered.
                    field.SetValue(null, null);
                }
            }
        }

        /// <summary>
        /// Every seeded key, cylinder, user, hand-out and audit item uses this ID, matching the
        /// current system set in the constructor.
        /// </summary>
        private const int IDSystem = 1;

        /// <summary>
        /// The manager is fetched on every use, so it is always the one registered for the running
        /// test.
        /// </summary>
        private static IParameterManager Parameters => ServiceLocator.Current.GetService<IParameterManager>();

        /// <summary>
        /// Every view model is created under the view ID "TestView"; the progress tests wait for
        /// that ID in the closed queue. Opening a view model whose parameter was left by an earlier
        /// command lets a test continue past a step that would have shown a WPF window.
        /// </summary>
        private static T Open<T>() where T : ViewModels.Bases.ViewModelBase, new()
        {
            return ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<T>("TestView");
        }

        /// <summary>
        /// Closing a dialog needs WPF: this keeps the IDs of the progress dialogs closed.
        /// </summary>
        private class ClosedProgressViews : ProgressViewActions, IProgressViewActions
        {
            /// <summary>
            /// A concurrent queue is used because the test thread polls it with SpinWait while the
            /// progress task may enqueue from another thread.
            /// </summary>
            public readonly ConcurrentQueue<string> Closed = new ConcurrentQueue<string>();

            /// <summary>
            /// The class re-implements IProgressViewActions, so calls made through that interface
            /// map to this hiding method and only record the ID; calls through a
            /// ProgressViewActions reference still reach the base method.
            /// </summary>
            public new void CloseViewProgress(string viewID) => Closed.Enqueue(viewID);
        }

        /// <summary>
        /// Checks that the progress view runs its action and then closes its own view.
        /// </summary>
        [Fact]
        public void ProgressDialogClosesWhenItsTaskEnds()
        {
            ClosedProgressViews progressViews = new ClosedProgressViews();
            // The service registered by the constructor is removed first, then the recording
            // instance is registered in its place.
            ServiceLocator.Current.UnregisterService<IProgressViewActions>();
            ServiceLocator.Current.RegisterService<IProgressViewActions>(progressViews);
            bool ran = false;
            // The flag set by the action lets the test tell that the action really ran, not only
            // that the view closed.
            Parameters.AddParameter(new ProgressViewSetupParameter("Import", false, "", () => ran = true, new CancellationTokenSource()));

            // LoadedCommand starts the work; the assert below waits up to 5000 ms for the close of
            // "TestView", the ID Open gave, and fails if SpinUntil times out and returns false.
            Open<ViewModelProgress>().LoadedCommand.Execute(null);

            Assert.True(SpinWait.SpinUntil(() => progressViews.Closed.Contains("TestView"), 5000));
            Assert.True(ran);
        }

        /// <summary>
        /// Three setups show how a task's end reaches TaskException: an exception thrown by the
        /// action, one handed to ThrowProgressException under the view ID, and a normal finish that
        /// leaves it null.
        /// </summary>
        [Fact]
        public void ProgressDialogKeepsTheExceptionThatEndsItsTaskForItsCaller()
        {
            ClosedProgressViews progressViews = new ClosedProgressViews();
            ServiceLocator.Current.UnregisterService<IProgressViewActions>();
            ServiceLocator.Current.RegisterService<IProgressViewActions>(progressViews);
            // This action throws OperationCanceledException directly.
            ProgressViewSetupParameter thrown = new ProgressViewSetupParameter("Keys", true, "", () => throw new OperationCanceledException(), new CancellationTokenSource());
            // This action does not throw; it passes an InvalidOperationException to the progress
            // actions for the view "TestView".
            ProgressViewSetupParameter handedOver = new ProgressViewSetupParameter("Keys", true, "", () => progressViews.ThrowProgressException("TestView", new InvalidOperationException()), new CancellationTokenSource());
            ProgressViewSetupParameter done = new ProgressViewSetupParameter("Keys", true, "", () => { }, new CancellationTokenSource());

            // Each setup is added just before its own view opens, so that view reads this setup
            // and no other.
            foreach (ProgressViewSetupParameter setup in new[] { thrown, handedOver, done })
            {
                Parameters.AddParameter(setup);
                ViewModelProgress progress = Open<ViewModelProgress>();
                progress.LoadedCommand.Execute(null);
                // TryDequeue removes the closed ID, so the next pass waits for its own view's
                // close instead of finding the previous entry still queued.
                Assert.True(SpinWait.SpinUntil(() => progressViews.Closed.TryDequeue(out string closed), 5000));
                // Each view is disposed before the next one opens under the same ID.
                progress.Dispose();
            }

            // The results are read from the setup objects the test created, so the view must write
            // the exception back onto the parameter its caller passed in.
            Assert.IsType<OperationCanceledException>(thrown.TaskException);
            Assert.IsType<InvalidOperationException>(handedOver.TaskException);
            Assert.Null(done.TaskException);
        }

        /// <summary>
        /// The confirmed status comes back typed for the kind of key passed in: CKeyStatus for a
        /// C-Key, KeyStatus for an electronic key.
        /// </summary>
        [Fact]
        public void ReturnToSystemGivesTheStatusTypeOfTheKey()
        {
            Parameters.AddParameter(new SetupReturnToSystemOptionsParameter(new CKey()));
            ViewModelReturnToSystemOptions cKeyOptions = Open<ViewModelReturnToSystemOptions>();
            // Checking HandedOut on the C-Key's options yields CKeyStatus.HandedOut after
            // confirmation.
            cKeyOptions.HandedOutChecked = true;
            cKeyOptions.ConfirmationCommand.Execute(null);

            Assert.Equal(CKeyStatus.HandedOut, Parameters.GetParameter<ReturnToSystemOptionsParameter>().KeyStatus);

            // The second view opens for an electronic key and is confirmed with no option changed;
            // the asserted result for that case is KeyStatus.InStock.
            Parameters.AddParameter(new SetupReturnToSystemOptionsParameter(new ElectronicKey()));
            Open<ViewModelReturnToSystemOptions>().ConfirmationCommand.Execute(null);

            Assert.Equal(KeyStatus.InStock, Parameters.GetParameter<ReturnToSystemOptionsParameter>().KeyStatus);
        }

        /// <summary>
        /// The duplicate-record dialog must leave a result parameter even when it is closed without
        /// confirming.
        /// </summary>
        [Fact]
        public void DuplicateRecordDialogAlwaysLeavesItsResult()
        {
            Parameters.AddParameter(new SetupDuplicateRecordParameter(new Person() { Number = "7" }));
            ViewModelDuplicateRecordOptions options = Open<ViewModelDuplicateRecordOptions>();
            // Choosing Edit alone does not enable confirmation, as the next assert shows.
            options.Edit = true;

            Assert.False(options.ConfirmationCommand.CanExecute(null));

            // Closing through CloseViewCommand still stores a
            // SelectedOptionsDuplicateRecordParameter, with Canceled set to true.
            options.CloseViewCommand.Execute(null);

            Assert.True(Parameters.GetParameter<SelectedOptionsDuplicateRecordParameter>().Canceled);
        }
    
        /// <summary>
        /// A new-template card for the HandIn type saves nothing until both fields are filled, and
        /// the saved template is then listed among the hand-in templates.
        /// </summary>
        [Fact]
        public void LetterTemplateCardCreatesANewHandInTemplate()
        {
            Parameters.AddParameter(new ShowNewHandOutTextTemplateCardParameter(new HandOutInTextTemplate() { TemplateType = HandOutInTextTemplateType.HandIn }));
            ViewModelHandOutInTextTemplateCard card = Open<ViewModelHandOutInTextTemplateCard>();

            // With Name and TemplateText still empty, SaveCommand cannot execute.
            Assert.False(card.SaveCommand.CanExecute(null));

            card.Name = "Return";
            card.TemplateText = "Received back.";
            card.SaveCommand.Execute(null);

            Assert.Contains(ServiceLocator.Current.GetService<IHandOutInTextTemplatesService>().GetHandInTextTemplates(), t => t.Name == "Return" && t.TemplateText == "Received back.");
        }

        /// <summary>
        /// Creates and stores a functional-mode electronic key in the test system named from its
        /// ID, for example ID 6 gives "Key 6".
        /// </summary>
        private static ElectronicKey NewElectronicKey(int id)
        {
            ElectronicKey key = new ElectronicKey { ID = id, IDSystem = IDSystem, Name = "Key " + id, ProgrammedMode = CLIQAPIProgrammingMode.Functional };
            ServiceLocator.Current.GetService<IElectronicKeysService>().CreateElectronicKey(key);
            return key;
        }

        /// <summary>
        /// Creates an installed cylinder whose Position and AccessesIndex both equal id, then gives
        /// the key access sides a and b at that index.
        /// </summary>
        private static void NewCylinderOpenedBy(ElectronicKey key, int id, CylinderType type, AccessType a, AccessType b)
        {
            ServiceLocator.Current.GetService<ICylindersService>().CreateCylinder(new Cylinder { ID = id, IDSystem = IDSystem, Type = type, Position = id, AccessesIndex = id, Status = CylinderStatus.Installed, COptionsA = new CLIQAPICOptions(new byte[0]), COptionsB = new CLIQAPICOptions(new byte[0]) });
            // The key's access record is reused if it exists and created otherwise, so several
            // cylinders can be opened for one key through a single record.
            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();
            (accessesService.GetAccessesByID(IDSystem, AccessesKeyType.ElectronicKey, key.ID) ?? accessesService.CreateAccesses(IDSystem, AccessesKeyType.ElectronicKey, key.ID)).SetAccess(id, AccessTypes.Get(a, b));
        }

        /// <summary>
        /// Three cylinders for key 6: EE with ON on both sides gives the items 1A and 1B, the _E
        /// cylinder with only side B ON gives one item 2Both, and the EM cylinder with A OFF and B
        /// ON gives no item.
        /// </summary>
        [Fact]
        public void LostKeyCylinderListLeavesTheElectronicSidesChosen()
        {
            ElectronicKey key = NewElectronicKey(6);
            NewCylinderOpenedBy(key, 1, CylinderType.EE, AccessType.ON, AccessType.ON);
            NewCylinderOpenedBy(key, 2, CylinderType._E, AccessType.None, AccessType.ON);
            NewCylinderOpenedBy(key, 3, CylinderType.EM, AccessType.OFF, AccessType.ON);
            Parameters.AddParameter(new SetupBrokenLostKeyListParameter(key, string.Empty));
            ViewModelBrokenLostCylinderList list = Open<ViewModelBrokenLostCylinderList>();

            // Each item is written as its element ID followed by its side, so the first cylinder's
            // A side reads "1A".
            Assert.Equal(new[] { "1A", "1B", "2Both" }, list.Items.Select(item => item.IDElement + item.CylinderSide.ToString()));

            // Items start selected; clearing the first one removes 1A from the confirmed result.
            list.Items[0].Selected = false;
            list.ConfirmationCommand.Execute(null);

            // The confirmed list is read from the SelectedKeyLostCylinderListParameter that
            // ConfirmationCommand leaves.
            Assert.Equal(new[] { "1B", "2Both" }, Parameters.GetParameter<SelectedKeyLostCylinderListParameter>().KeyLostCylinderList.Select(item => item.IDElement + item.CylinderSide.ToString()));
        }

        /// <summary>
        /// Marking a key lost runs this step in the progress view (WPF), after its WPF dialogs.
        /// </summary>
        private static void MarkLost(ElectronicKey key, ElectronicKey replacement, SelectedKeyLostCylinderListParameter cylinders)
        {
            // The non-public step is looked up on ElectronicKeyActions and invoked on the
            // registered IElectronicKeyActions with eight arguments: the key, the replacement,
            // whether a replacement is given, two false flags, empty notes, the cylinder list and
            // a final false. Record.Exception swallows whatever the step throws once it has stored
            // its changes. If the method name stops matching, GetMethod returns null and that
            // exception is swallowed as well, so only the asserts that follow would fail.
            Record.Exception(() => typeof(ElectronicKeyActions).GetMethod("ChangeElectronicKeyLostStatusTask", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ServiceLocator.Current.GetService<IElectronicKeyActions>(),
                new object[] { key, replacement, replacement != null, false, false, new BrokenLostNotesParameter(string.Empty), cylinders, false }));
        }

        /// <summary>
        /// Marks a key lost without a replacement on all the cylinder sides that its lost list offers.
        /// </summary>
        internal static ViewModelBrokenLostCylinderList MarkLostOnItsList(ElectronicKey key)
        {
            // The list opens with all items selected, so confirming it passes every offered
            // cylinder side on to the lost step, with no replacement.
            Parameters.AddParameter(new SetupBrokenLostKeyListParameter(key, string.Empty));
            ViewModelBrokenLostCylinderList list = Open<ViewModelBrokenLostCylinderList>();
            list.ConfirmationCommand.Execute(null);
            MarkLost(key, null, Parameters.GetParameter<SelectedKeyLostCylinderListParameter>());
            // The list is returned so tests can check which cylinder sides it offered.
            return list;
        }

        /// <summary>
        /// The demo lockchart with its nodes opened, after a click on the half of a key's cell.
        /// </summary>
        private static ViewModelFragmentLockchart ClickOnTheDemoLockchart(string keyName, string cylinderName, LockchartAccessSide half)
        {
            // Both node toggles are opened so key rows and cylinder columns can be found by name;
            // Single throws if a name is missing or appears twice.
            ViewModelFragmentLockchart lockchart = Open<ViewModelFragmentLockchart>();
            lockchart.OpenCloseKeyNodesCommand.Execute(null);
            lockchart.OpenCloseCylinderNodesCommand.Execute(null);
            lockchart.SelectedVerticalItem = lockchart.VerticalItems.Cast<KeyListItemAdapter>().Single(item => item.Name == keyName);
            lockchart.SelectedHorizontalItem = lockchart.HorizontalItems.Cast<CylinderListItemAdapter>().Single(item => item.Name == cylinderName);
            // The half passed in (A or B) is the side of the selected key-and-cylinder cell that
            // the click changes.
            lockchart.ChangeAccessCommand.Execute(half);
            return lockchart;
        }

        private static void AssertTheOnlyJobRemovesAnOfficeAccess(SystemData system)
        {
            // Single fails the test if no cylinder job, or more than one, is planned for the
            // system.
            Job job = ServiceLocator.Current.GetService<ICylinderJobsService>().GetCylinderJobsBySystem(system.ID).Single();
            Assert.Equal("Office", job.Cylinder.Name);
            Assert.Equal(JobReason.RemoveElectronicKeyPermission, job.Reason);
        }

        /// <summary>
        /// Staff key 1 is marked lost with Staff key 2 as replacement, which gives Staff key 2
        /// ON_ON on Office side A; marking Staff key 2 lost then offers only Office and plans
        /// exactly one job, the removal of that access.
        /// </summary>
        [Fact]
        public void LostDynamicDemoKeyThatReplacedALostKeyOffersTheOfficeAndPlansItsJob()
        {
            SystemData system = DemoModeTests.StartOnTheDemoData();
            ObservableCollection<ElectronicKey> keys = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeysBySystem(system.ID);
            ElectronicKey key = keys.Single(k => k.Name == "Staff key 2");
            // A null cylinder list is passed because the replacement step is the one under test
            // here.
            MarkLost(keys.Single(k => k.Name == "Staff key 1"), key, null);

            // The Office cylinder's AccessesIndex selects the slot in Staff key 2's access record
            // that is read on side A.
            Assert.Equal(AccessType.ON_ON, ServiceLocator.Current.GetService<IAccessesService>().GetAccessesByID(system.ID, AccessesKeyType.ElectronicKey, key.ID).GetAccessA(ServiceLocator.Current.GetService<ICylindersService>().GetCylindersBySystem(system.ID).Single(c => c.Name == "Office").AccessesIndex));
            ViewModelBrokenLostCylinderList list = MarkLostOnItsList(key);

            Assert.Equal("Office", list.Items.Single().Cylinder.Name);
            AssertTheOnlyJobRemovesAnOfficeAccess(system);
        }

        /// <summary>
        /// Clicking Office side A and Main door side B for Staff key 2 leaves Main door B at
        /// OFF_Plus. Marking the key lost offers only Main door B, drops that side to OFF_OFF,
        /// leaves Office A at ON_Minus and keeps one Office removal job.
        /// </summary>
        [Fact]
        public void LostDynamicDemoKeyOffersTheSidesWhoseCylinderPartItsClickTakesAway()
        {
            SystemData system = DemoModeTests.StartOnTheDemoData();
            ViewModelFragmentLockchart lockchart = ClickOnTheDemoLockchart("Staff key 2", "Office", LockchartAccessSide.A);
            // The key row and the Office column are kept because the selected column changes to
            // Main door next.
            object key = lockchart.SelectedVerticalItem;
            object office = lockchart.SelectedHorizontalItem;
            lockchart.SelectedHorizontalItem = lockchart.HorizontalItems.Cast<CylinderListItemAdapter>().Single(item => item.Name == "Main door");
            lockchart.ChangeAccessCommand.Execute(LockchartAccessSide.B);
            Assert.Equal(AccessType.OFF_Plus, lockchart.GetAccess(key, lockchart.SelectedHorizontalItem).B);

            ViewModelBrokenLostCylinderList list = MarkLostOnItsList(ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeysBySystem(system.ID).Single(k => k.Name == "Staff key 2"));

            Assert.Equal("Main door B", list.Items.Single().Cylinder.Name + " " + list.Items.Single().CylinderSide);
            Assert.Equal(AccessType.OFF_OFF, lockchart.GetAccess(key, lockchart.SelectedHorizontalItem).B);
            Assert.Equal(AccessType.ON_Minus, lockchart.GetAccess(key, office).A);
            AssertTheOnlyJobRemovesAnOfficeAccess(system);
        }

        /// <summary>
        /// After a click on Main door side B for Staff key 1, marking it lost with Staff key 2 as
        /// replacement gives Staff key 2 Plus_Plus there and an add-permission job for that
        /// cylinder, key and side.
        /// </summary>
        [Fact]
        public void LostKeyWithAReplacementCopiesItsAccessOntoTheReplacementWithTheReplacementsJob()
        {
            SystemData system = DemoModeTests.StartOnTheDemoData();
            ViewModelFragmentLockchart lockchart = ClickOnTheDemoLockchart("Staff key 1", "Main door", LockchartAccessSide.B);
            ObservableCollection<ElectronicKey> keys = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeysBySystem(system.ID);
            MarkLost(keys.Single(k => k.Name == "Staff key 1"), keys.Single(k => k.Name == "Staff key 2"), null);

            // The replacement is a dynamic key: its key part takes the access too.
            KeyListItemAdapter replacement = lockchart.VerticalItems.Cast<KeyListItemAdapter>().Single(item => item.Name == "Staff key 2");
            // The selected column is still Main door from the click in ClickOnTheDemoLockchart.
            CylinderListItemAdapter mainDoor = (CylinderListItemAdapter)lockchart.SelectedHorizontalItem;
            Assert.Equal(AccessType.Plus_Plus, lockchart.GetAccess(replacement, mainDoor).B);
            Assert.NotNull(ServiceLocator.Current.GetService<ICylinderJobsService>().GetCylinderJob(system.ID, mainDoor.ID.ID, JobType.Authorizations, JobReason.AddElectronicKeyPermission, replacement.ID.ID, LockchartAccessSide.B));
        }

        /// <summary>
        /// A click on Office side A for Staff key 2 plans a removal (ON_Minus); making Staff key 2
        /// the replacement of lost Staff key 1 restores ON_ON and leaves no Office job in the
        /// system.
        /// </summary>
        [Fact]
        public void LostKeyWithAReplacementTakesBackTheRemovalPlannedOnTheReplacementsSingleCylinder()
        {
            SystemData system = DemoModeTests.StartOnTheDemoData();
            ViewModelFragmentLockchart lockchart = ClickOnTheDemoLockchart("Staff key 2", "Office", LockchartAccessSide.A);
            Assert.Equal(AccessType.ON_Minus, lockchart.GetAccess(lockchart.SelectedVerticalItem, lockchart.SelectedHorizontalItem).A);
            ObservableCollection<ElectronicKey> keys = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeysBySystem(system.ID);
            MarkLost(keys.Single(k => k.Name == "Staff key 1"), keys.Single(k => k.Name == "Staff key 2"), null);

            Assert.Equal(AccessType.ON_ON, lockchart.GetAccess(lockchart.SelectedVerticalItem, lockchart.SelectedHorizontalItem).A);
            Assert.DoesNotContain(ServiceLocator.Current.GetService<ICylinderJobsService>().GetCylinderJobsBySystem(system.ID), job => job.Cylinder.Name == "Office");
        }

        /// <summary>
        /// After a mechanical key is handed in, showing the lockchart tab again must still list
        /// key-line rows.
        /// </summary>
        [Fact]
        public void LockchartTabShownAgainAfterAHandInHasItsKeyRows()
        {
            SystemData system = DemoModeTests.StartOnTheDemoData();
            ViewModelFragmentLockchart lockchart = Open<ViewModelFragmentLockchart>();
            // First picks the first mechanical-key hand-out with no hand-in yet (IDHandIn 0) and
            // throws if there is none.
            HandOut handOut = ServiceLocator.Current.GetService<IHandOutsService>().GetHandOuts(system.ID).First(h => h.KeyType == HandOutKeyType.MechanicalKey && h.IDHandIn == 0);

            // The hand-in of the key's card or list, without its closing dialog (WPF).
            ServiceLocator.Current.GetService<IHandInActions>().HandInMechanicalKey(new HandIn { IDSystem = system.ID, IDHandOut = handOut.ID, CreationDateTime = DateTime.Now, HandInText = string.Empty }, true);
            // Activated is the call made when the tab is shown again; the rows are checked after
            // it.
            lockchart.Activated();

            Assert.Contains(lockchart.VerticalItems.Cast<KeyListItemAdapter>(), item => item.ID.ItemType == KeyListItemType.KeyLine);
        }

        /// <summary>
        /// Three audit items for key 6 lie 10, 1 and 5 days back. Asking for the last 2 events
        /// gives 1 and 5 days back, newest first; the window from 10 to 5 days back gives 5 and 10,
        /// leaving out the item 1 day back.
        /// </summary>
        [Fact]
        public void KeyAuditTrailListsTheLastEventsOrTheDatesChosen()
        {
            ElectronicKey key = NewElectronicKey(6);
            IAuditTrailKeysService auditTrails = ServiceLocator.Current.GetService<IAuditTrailKeysService>();
            foreach (int daysAgo in new[] { 10, 1, 5 })
            {
                auditTrails.CreateAuditTrailItem(new KeyAuditTrailItem { IDSystem = IDSystem, IDElectronicKey = 6, DateTime = DateTime.Today.AddDays(-daysAgo) });
            }

            Parameters.AddParameter(new AuditTrailOptionsParameter { SpecificLines = true, AuditEventNumber = 2 });
            Parameters.AddParameter(new KeyAuditTrailKeyParameter(key));
            // (DateTime.Today - Date).Days turns each listed item back into its days-back count.
            Assert.Equal(new[] { 1, 5 }, Open<ViewModelKeyAuditTrailList>().Items.Select(item => (DateTime.Today - item.Date).Days));

            Parameters.AddParameter(new AuditTrailOptionsParameter { SpecificDates = true, StartDate = DateTime.Today.AddDays(-10), EndDate = DateTime.Today.AddDays(-5) });
            // The key parameter is added again before the second view opens, alongside the new
            // options parameter.
            Parameters.AddParameter(new KeyAuditTrailKeyParameter(key));
            Assert.Equal(new[] { 5, 10 }, Open<ViewModelKeyAuditTrailList>().Items.Select(item => (DateTime.Today - item.Date).Days));
            // The options parameter no longer exists after the view opens, so the list takes it
            // out of the parameter manager.
            Assert.False(Parameters.ExistsParameter<AuditTrailOptionsParameter>());
        }

        /// <summary>
        /// One hand-out template and one hand-in template are stored, and the list opened for
        /// HandIn shows only "In".
        /// </summary>
        [Fact]
        public void HandInTemplateListShowsTheTemplatesOfItsType()
        {
            IHandOutInTextTemplatesService templates = ServiceLocator.Current.GetService<IHandOutInTextTemplatesService>();
            templates.CreateHandOutInTextTemplate(new HandOutInTextTemplate { Name = "Out", TemplateType = HandOutInTextTemplateType.HandOut });
            templates.CreateHandOutInTextTemplate(new HandOutInTextTemplate { Name = "In", TemplateType = HandOutInTextTemplateType.HandIn });
            Parameters.AddParameter(new ShowSelectHandOutInTextTemplateParameter(HandOutInTextTemplateType.HandIn));

            ViewModelSelectHandOutInTextTemplateList list = Open<ViewModelSelectHandOutInTextTemplateList>();

            Assert.Equal("In", list.Items.Single().Name);
            // EditCommand cannot execute right after the list opens.
            Assert.False(list.EditCommand.CanExecute(null));
        }

        /// <summary>
        /// User 2 holds C-Key 5 through hand-out 3, and the records point at each other: the key's
        /// IDUser and IDHandOut, the hand-out's IDKey and IDUser, and the user's IDCKey.
        /// </summary>
        [Fact]
        public void HandInCKeyListHandsTheChosenCKeyBackToStock()
        {
            ServiceLocator.Current.GetService<IConfigurationService>().UpdateConfiguration(new Configuration());
            // A supervisor is logged in and a default configuration is stored before the C-Key
            // hand-in list opens.
            ProgramContext.Current.Authentication.AuthenticatedUser = new User { ID = 1, IDSystem = IDSystem, Role = UserRole.Supervisor };
            ServiceLocator.Current.GetService<IUsersService>().DataLoaded = true;
            ServiceLocator.Current.GetService<IUsersService>().AddDemoUser(new User { ID = 2, IDSystem = IDSystem, IDCKey = 5 });
            ServiceLocator.Current.GetService<IHandInsService>().DataLoaded = true;
            ServiceLocator.Current.GetService<ICKeysService>().DataLoaded = true;
            ServiceLocator.Current.GetService<ICKeysService>().CreateCKey(new CKey { ID = 5, IDSystem = IDSystem, Status = CKeyStatus.HandedOut, IDUser = 2, IDHandOut = 3 });
            ServiceLocator.Current.GetService<IHandOutsService>().CreateHandOut(new HandOut { ID = 3, IDSystem = IDSystem, KeyType = HandOutKeyType.CKey, IDKey = 5, IDUser = 2 });
            ViewModelSelectHandInCKeyList list = Open<ViewModelSelectHandInCKeyList>();
            list.SelectedItem = list.Items.Single();
            list.HandInText = "Back";

            // The confirmation dialog needs WPF; the hand-in is stored before it.
            Record.Exception(() => list.ConfirmationCommand.Execute(null));

            // After confirmation the key is back in stock with no user, its new IDHandIn leads to
            // a hand-in holding the typed text, and user 2 no longer holds a C-Key.
            CKey cKey = ServiceLocator.Current.GetService<ICKeysService>().GetCKeyByID(IDSystem, 5);
            Assert.Equal(CKeyStatus.InStock, cKey.Status);
            Assert.Equal(0, cKey.IDUser);
            Assert.Equal("Back", ServiceLocator.Current.GetService<IHandInsService>().GetHandInByID(IDSystem, cKey.IDHandIn).HandInText);
            Assert.Equal(0, ServiceLocator.Current.GetService<IUsersService>().GetUserByID(IDSystem, 2).IDCKey);
        }

        /// <summary>
        /// On the demo data, the Keys menu's hand-in offers a single C-Key, C2, and not the master.
        /// Handing it in stocks it, links its hand-out to the new hand-in and frees user 2's C-Key,
        /// while user 1 keeps C-Key 1.
        /// </summary>
        [Fact]
        public void HandInCKeyFromTheKeysMenuOffersTheOperatorsCKeyNotTheMasterAndClosesItsHandOut()
        {
            SystemData system = DemoModeTests.StartOnTheDemoData();

            // The list's view needs WPF: the menu's command runs the action, which stops at the view.
            Exception exception = Record.Exception(() => Open<ViewModelMain>().HandInCKeyCommand.Execute(null));
            // The stack trace proves the command got as far as showing the list's dialog; if the
            // command did not throw, exception is null and this line fails the test.
            Assert.Contains("ViewManager.ShowViewDialog", exception.StackTrace);
            ViewModelSelectHandInCKeyList list = Open<ViewModelSelectHandInCKeyList>();
            // The chained assignment selects the only item and keeps a reference to the same
            // C-Key, which is checked after the hand-in.
            CKey c2 = list.SelectedItem = list.Items.Single();
            // The hand-out ID is read before confirmation so that hand-out can be looked up
            // afterwards.
            int idHandOut = c2.IDHandOut;

            // The dialog that tells the result needs WPF; the hand-in is stored before it.
            Record.Exception(() => list.ConfirmationCommand.Execute(null));

            Assert.Equal("C2", c2.Marking);
            Assert.Equal(CKeyStatus.InStock, c2.Status);
            Assert.Equal(c2.IDHandIn, ServiceLocator.Current.GetService<IHandOutsService>().GetHandOutByID(system.ID, idHandOut).IDHandIn);
            Assert.Equal(0, ServiceLocator.Current.GetService<IUsersService>().GetUserByID(system.ID, 2).IDCKey);
            Assert.Equal(1, ServiceLocator.Current.GetService<IUsersService>().GetUserByID(system.ID, 1).IDCKey);
        }

        /// <summary>
        /// ShowCardCommand, given a list adapter for remote PD 2, leaves the item for the card
        /// before it fails at WPF. The card opened afterwards saves the new name and marking onto
        /// the stored record.
        /// </summary>
        [Fact]
        public void RemotePDCardSavesTheNameAndMarkingGiven()
        {
            IRemotePDsService remotePDs = ServiceLocator.Current.GetService<IRemotePDsService>();
            remotePDs.CreateRemotePD(new RemotePD { ID = 2, IDSystem = IDSystem, Name = "Desk" });

            // The card needs WPF; the command leaves its list item before it opens it.
            Record.Exception(() => new ShowCardCommand().Execute(new RemoteListItemRemotePDAdapter(remotePDs.GetRemotePDByID(IDSystem, 2))));
            ViewModelRemotePDCard card = Open<ViewModelRemotePDCard>();
            card.Name = "Front desk";
            card.Marking = "PD-2";
            card.SaveCommand.Execute(null);

            Assert.Equal("Front desk", remotePDs.GetRemotePDByID(IDSystem, 2).Name);
            Assert.Equal("PD-2", remotePDs.GetRemotePDByID(IDSystem, 2).Marking);
        }

        /// <summary>
        /// Keys 6 and 7 are given access to cylinders 1 to 3. Through the main menu, the report
        /// settings start with the whole lockchart checked and the corner points 1, 1, 2 and 3,
        /// whose ends match the two keys and three cylinders seeded.
        /// </summary>
        [Fact]
        public void LockchartReportFromTheMainMenuPreselectsTheWholeLockchart()
        {
            ElectronicKey key = NewElectronicKey(6);
            NewCylinderOpenedBy(key, 1, CylinderType.EE, AccessType.ON, AccessType.ON);
            NewCylinderOpenedBy(key, 2, CylinderType.EE, AccessType.None, AccessType.ON);
            NewCylinderOpenedBy(NewElectronicKey(7), 3, CylinderType.EE, AccessType.ON, AccessType.None);

            // The settings view needs WPF; the menu hands on the lockchart before it opens it.
            Record.Exception(() => Open<ViewModelMain>().LockchartReportCommand.Execute(null));
            ViewModelLockchartReportSettings settings = Open<ViewModelLockchartReportSettings>();

            Assert.True(settings.CompleteChecked);
            Assert.Equal(new[] { 1, 1, 2, 3 }, new[] { settings.InitialXPoint, settings.InitialYPoint, settings.FinalXPoint, settings.FinalYPoint });
        }

        /// <summary>
        /// Master C-Key 1 lists EE cylinder 1 with both sides. Normal C-Key 2, whose record at
        /// index 1 holds CKeyOFF on A and NormalCKeyON on B, lists only side B. The MM cylinder 2
        /// appears for neither key.
        /// </summary>
        [Fact]
        public void CKeyLockchartListsTheElectronicSidesTheCKeyMayProgram()
        {
            ICKeysService cKeys = ServiceLocator.Current.GetService<ICKeysService>();
            cKeys.DataLoaded = true;
            cKeys.CreateCKey(new CKey { ID = 1, IDSystem = IDSystem, Type = CKeyType.Master });
            cKeys.CreateCKey(new CKey { ID = 2, IDSystem = IDSystem, Type = CKeyType.Normal });
            ElectronicKey key = NewElectronicKey(6);
            NewCylinderOpenedBy(key, 1, CylinderType.EE, AccessType.None, AccessType.None);
            NewCylinderOpenedBy(key, 2, CylinderType.MM, AccessType.None, AccessType.None);
            ServiceLocator.Current.GetService<IAccessesService>().CreateAccesses(IDSystem, AccessesKeyType.CKey, 2).SetAccess(1, AccessTypes.Get(AccessType.CKeyOFF, AccessType.NormalCKeyON));
            ViewModelLockchartCKeys lockchart = Open<ViewModelLockchartCKeys>();

            lockchart.SelectedCKey = lockchart.CKeys.Single(cKey => cKey.ID == 1);
            // Changing SelectedCKey rebuilds CylinderAccesses for the chosen key, and Single
            // requires exactly one entry.
            Assert.Equal(CylinderSide.Both, lockchart.CylinderAccesses.Single().Side);

            lockchart.SelectedCKey = lockchart.CKeys.Single(cKey => cKey.ID == 2);
            Assert.Equal(CylinderSide.BSide, lockchart.CylinderAccesses.Single().Side);
        }

        /// <summary>
        /// The list's card command, and the card command of its context menu, both leave the same
        /// C-Key instance for the card view that opens next.
        /// </summary>
        [Fact]
        public void CKeyRowOfTheCKeyListOpensItsCardAndItsContextMenu()
        {
            ServiceLocator.Current.GetService<ICKeysService>().DataLoaded = true;
            ServiceLocator.Current.GetService<ICKeysService>().CreateCKey(new CKey { ID = 1, IDSystem = IDSystem, Type = CKeyType.Master, Name = "Master" });
            ViewModelLockchartCKeys list = Open<ViewModelLockchartCKeys>();
            CKey cKey = list.CKeys.Single();

            // The card and the context menu need WPF; the row's commands leave the C-Key before they open them.
            Record.Exception(() => list.ShowCardCommand.Execute(cKey));
            Assert.Same(cKey, Open<ViewModelCKeyCard>().CKey);

            // The context menu's command leaves the C-Key, so the context menu view opened next
            // can forward it to its own card command.
            Record.Exception(() => list.ShowContextMenuCommand.Execute(cKey));
            Record.Exception(() => Open<ViewModelContextMenuCKey>().ShowCardCommand.Execute(null));
            Assert.Same(cKey, Open<ViewModelCKeyCard>().CKey);
        }

        [Fact]
        public void ReplacementKeyListOfALostKeyListsTheOtherKeysOfItsGroupToPick()
        {
            ServiceLocator.Current.GetService<IKeyGroupsService>().DataLoaded = true;
            ServiceLocator.Current.GetService<IKeyGroupsService>().CreateKeyGroup(new KeyGroup { ID = 3, IDSystem = IDSystem, IDKeyLine = 1, ElectronicKeyQty = 2 });
            ElectronicKey[] keys = { new ElectronicKey { ID = 6, Status = KeyStatus.Lost }, new ElectronicKey { ID = 7, Status = KeyStatus.InStock } };
            foreach (ElectronicKey key in keys)
            {
                key.IDSystem = IDSystem;
                key.IDKeyLine = 1;
                key.IDKeyGroup = 3;
                key.ProgrammedMode = CLIQAPIProgrammingMode.Functional;
                ServiceLocator.Current.GetService<IElectronicKeysService>().CreateElectronicKey(key);
            }

            // Marking the key lost asks in WPF dialogs whether to copy its accesses; Yes opens this list.
            Parameters.AddParameter(new SetupBrokenLostKeyListParameter(keys[0], string.Empty));
            ViewModelSelectKeyBrokenLostKeyList list = Open<ViewModelSelectKeyBrokenLostKeyList>();
            // The list fills its items without blocking the open, so the test waits up to 10
            // seconds for more than one item; the result is not asserted, and a timeout shows up
            // only in the final Assert.Same.
            SpinWait.SpinUntil(() => list.DataItems.Count > 1, TimeSpan.FromSeconds(10));
            list.SelectedItem = list.DataItems.Last();
            list.SelectKeyCommand.Execute(null);
            // The list is disposed once its selection has been stored in the
            // SelectedBrokenLostKeyParameter.
            list.Dispose();

            Assert.Same(keys[1], Parameters.GetParameter<SelectedBrokenLostKeyParameter>().ElectronicKey);
        }

        /// <summary>
        /// Overdue keys are notified; the employee Anna holds mechanical key 4, due back yesterday,
        /// and the notifications manager's check finds it.
        /// </summary>
        private static MechanicalKey OverdueMechanicalKey()
        {
            // Person 1 is an active employee, and mechanical key 4 is handed out to that person
            // through hand-out 2 with a hand-in time one day past. CheckOverdueKeys then builds
            // the overdue notification from these records.
            ServiceLocator.Current.GetService<IPersonsService>().DataLoaded = true;
            ServiceLocator.Current.GetService<IPersonsService>().CreatePerson(new Person { ID = 1, IDSystem = IDSystem, FirstName = "Anna", Type = PersonType.Employee, Status = PersonStatus.Active });
            MechanicalKey key = new MechanicalKey { ID = 4, IDSystem = IDSystem, IDKeyLine = 1, Status = KeyStatus.HandedOut, IDKeyHolder = 1, IDHandOut = 2 };
            ServiceLocator.Current.GetService<IMechanicalKeysService>().DataLoaded = true;
            ServiceLocator.Current.GetService<IMechanicalKeysService>().CreateMechanicalKey(key);
            ServiceLocator.Current.GetService<IHandOutsService>().CreateHandOut(new HandOut { ID = 2, IDSystem = IDSystem, KeyType = HandOutKeyType.MechanicalKey, IDKey = 4, IDPerson = 1, PersonType = HandOutPersonType.Employee, HandInDateTime = DateTime.Now.AddDays(-1) });

            ServiceLocator.Current.GetService<INotificationsManager>().CheckOverdueKeys();
            return key;
        }

        private static void NotifyOverdueKeys()
        {
            // Turns on overdue-key notifications in a fresh configuration and logs in a
            // supervisor; the overdue tests call this before their checks run.
            Configuration configuration = new Configuration();
            configuration.Notifications.NotifyOverdueKeys = true;
            ServiceLocator.Current.GetService<IConfigurationService>().UpdateConfiguration(configuration);
            ProgramContext.Current.Authentication.AuthenticatedUser = new User { ID = 1, IDSystem = IDSystem, Role = UserRole.Supervisor };
        }

        /// <summary>
        /// Choosing hand-in on an overdue notice switches to the Keys menu and leaves the key for
        /// it. Handing that key in stocks it, gives hand-out 2 a hand-in and removes the
        /// notification.
        /// </summary>
        [Fact]
        public void HandInKeyOnTheOverdueKeysNoticeShowsTheKeysTabThatHandsTheKeyIn()
        {
            // The default language is loaded and activated before the notices are built.
            ServiceLocator.Current.GetService<ILanguageManager>().LoadAvailableLanguages();
            ServiceLocator.Current.GetService<ILanguageManager>().ActivateDefaultLanguage();
            NotifyOverdueKeys();
            MechanicalKey key = OverdueMechanicalKey();
            string menu = null;
            // The subscriber captures the menu named by the ChangeMenuMessage that the notice
            // command sends.
            ServiceLocator.Current.GetService<IMessageManager>().Subscribe<ChangeMenuMessage>(message => menu = message.Menu);
            ViewModelOverdueKeysNotificationsList notices = Open<ViewModelOverdueKeysNotificationsList>();
            notices.SelectedItem = notices.Items.Single();

            notices.HandInKeyCommand.Execute(null);

            Assert.Equal("Keys", menu);
            // The Keys tab needs WPF; shown, it hands in the key the notice left, then a dialog tells the result.
            Record.Exception(() => ServiceLocator.Current.GetService<IHandInActions>().HandInKey(Parameters.GetParameter<SetupHandInParameter>().Element));

            // The key object is the one passed to CreateMechanicalKey, so its status shows the
            // stored hand-in.
            Assert.Equal(KeyStatus.InStock, key.Status);
            Assert.NotEqual(0, ServiceLocator.Current.GetService<IHandOutsService>().GetHandOutByID(IDSystem, 2).IDHandIn);
            Assert.Empty(ServiceLocator.Current.GetService<IOverdueKeysNotificationsService>().GetOverdueKeysNotificationsBySystem(IDSystem));
        }

        /// <summary>
        /// The main window is open before the overdue key exists; its summary goes from 0 to 1
        /// without reopening, and its one line is of type OverdueKey. ShowNotificationsCommand
        /// accepts that line but not a BackupReminder line.
        /// </summary>
        [Fact]
        public void MainWindowBuildsTheNotificationsSummaryAgainOnAChangeAndItsOverdueKeysLineOpensTheirList()
        {
            NotifyOverdueKeys();
            ViewModelMain main = Open<ViewModelMain>();
            Assert.Equal(0, main.NotificationsSummary.HeaderNotificationSummaryItem.NotificationsQty);

            // This creates the overdue key and runs the notifications check while the main window
            // is already open.
            OverdueMechanicalKey();

            Assert.Equal(1, main.NotificationsSummary.HeaderNotificationSummaryItem.NotificationsQty);
            NotificationSummaryItem line = Assert.Single(main.NotificationsSummary.NotificationSummaryItems);
            Assert.Equal(NotificationSummaryType.OverdueKey, line.Type);
            // The overdue keys list needs WPF.
            Assert.True(main.ShowNotificationsCommand.CanExecute(line));
            Assert.False(main.ShowNotificationsCommand.CanExecute(new NotificationSummaryItem(NotificationSummaryType.BackupReminder, 1, "")));
        }

        /// <summary>
        /// Each summary line, for overdue employees and for overdue visitors, must reach the same
        /// report method as the menu entry; the stack traces show which method was running when WPF
        /// stopped it.
        /// </summary>
        [Fact]
        public void MainWindowsOverdueEmployeesAndVisitorsLinesOpenTheirReportsAsTheMenuDoes()
        {
            NotifyOverdueKeys();
            ViewModelMain main = Open<ViewModelMain>();

            // The reports need WPF: each line stops in the report job that the menu's entry runs.
            Exception employees = Record.Exception(() => main.ShowNotificationsCommand.Execute(new NotificationSummaryItem(NotificationSummaryType.OverdueEmployee, 1, "")));
            // Both calls run on the same main window, one after the other.
            Exception visitors = Record.Exception(() => main.ShowNotificationsCommand.Execute(new NotificationSummaryItem(NotificationSummaryType.OverdueVisitor, 1, "")));

            // nameof ties the expected text to the report manager's method names.
            Assert.Contains(nameof(IReportManager.GenerateOverdueEmployeesReport), employees.StackTrace);
            Assert.Contains(nameof(IReportManager.GenerateOverdueVisitorsReport), visitors.StackTrace);
        }

        /// <summary>
        /// With one overdue line showing in the open main window, saving general settings with
        /// overdue-key notifications turned off empties its summary and sets the header count to 0.
        /// </summary>
        [Fact]
        public void GeneralSettingsSavedWithOverdueKeysOffTakeTheirLineFromTheMainWindowsSummary()
        {
            NotifyOverdueKeys();
            OverdueMechanicalKey();
            ViewModelMain main = Open<ViewModelMain>();
            Assert.Single(main.NotificationsSummary.NotificationSummaryItems);
            ViewModelFragmentGeneralSettings settings = Open<ViewModelFragmentGeneralSettings>();
            // Activated is called before Configuration is changed, as happens when the fragment is
            // shown.
            settings.Activated();

            settings.Configuration.Notifications.NotifyOverdueKeys = false;
            settings.SaveConfigurationCommand.Execute(null);

            Assert.Equal(0, main.NotificationsSummary.HeaderNotificationSummaryItem.NotificationsQty);
            Assert.Empty(main.NotificationsSummary.NotificationSummaryItems);
        }

        [Fact]
        public void GeneralSettingsSaveIsOffWhileACompanyFieldFailsItsCheck()
        {
            // An invalid company email gives a non-null error from the configuration's
            // per-property indexer and disables saving; a valid address enables it again.
            ViewModelFragmentGeneralSettings settings = Open<ViewModelFragmentGeneralSettings>();
            settings.Activated();

            settings.Configuration.CompanyData.Email = "security(at)nordlicht-fm";
            Assert.NotNull(settings.Configuration.CompanyData[nameof(ConfigurationCompanyData.Email)]);
            Assert.False(settings.SaveConfigurationCommand.CanExecute(null));

            settings.Configuration.CompanyData.Email = "security@nordlicht-fm.de";
            Assert.True(settings.SaveConfigurationCommand.CanExecute(null));
        }
    }
}
