/*
 * Drives the persons, keys, remote and report lists through their view models, services and
 * actions, with the demo-mode managers registered and no WPF running. The constructor registers
 * the whole application into the shared ServiceLocator and puts system 1 and a supervisor into
 * ProgramContext. Two tests then replace both with the system loaded from DemoData.fmb. Steps that
 * end in a WPF window or dialog run under Record.Exception, which catches and returns whatever
 * they throw. The tests therefore assert only on the state those steps leave in the services and
 * view models.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using ElvoTor.Actions.Interfaces;
using ElvoTor.AppFlow;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.Lists.RemoteList;
using ElvoTor.FileFormats.Backup;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Managers.Reports;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Messages.HandIns;
using ElvoTor.Messages.KeyLines;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.HandOutIn;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lists;
using ElvoTor.Types.User;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;
using ElvoTor.ViewModels.Fragments.Persons;
using ElvoTor.ViewModels.Fragments.Remote;
using ElvoTor.ViewModels.Views.HandIn;
using Xunit;

namespace ElvoTor.Tests
{
    /// <summary>
    /// Tests in one xUnit collection run one after another, which matters because every test here
    /// reads and writes the process-wide ServiceLocator and ProgramContext.
    /// </summary>
    [Collection("ServiceLocator")]
    public class ListsTests
    {
        /// <summary>
        /// ID of the system set in the constructor; the key and remote list tests file their data
        /// under it.
        /// </summary>
        private const int IDSystem = 1;

        /// <summary>
        /// Get resolves through the ServiceLocator, so IColumnsService can be initialized only
        /// after RegisterServices, and that happens before the actions are registered.
        /// </summary>
        public ListsTests()
        {
            AppController appController = new AppController();
            appController.RegisterManagers();
            appController.RegisterDemoModeManagers();
            appController.RegisterDemoModeTransceivers();
            appController.RegisterServices();
            Get<IColumnsService>().Initialize();
            appController.RegisterActions();

            // The view models and services read the current system and user from here; the two
            // demo data tests overwrite both.
            ProgramContext.Current.System.CurrentSystem = new SystemData { ID = IDSystem, SystemNumber = "100200" };
            ProgramContext.Current.Authentication.AuthenticatedUser = new User { ID = 1, IDSystem = IDSystem, Role = UserRole.Supervisor };
        }

        /// <summary>
        /// Resolves from the global ServiceLocator, so it sees what the constructor registered for
        /// the running test.
        /// </summary>
        private static T Get<T>()
        {
            return ServiceLocator.Current.GetService<T>();
        }

        [Fact]
        public void HandInKeyFromThePersonsToolbarListsTheDemoEmployeesKeyUnderItsKeyLineAndHandsItIn()
        {
            DemoModeTests.ForgetResolvedServices();
            new FMBImporter().LoadDemoData(Path.Combine(Get<ILocationManager>().GetExeLocation(), "DemoData.fmb"), new ProtectedString("demo"));
            // The demo file must hold exactly one system, because Single throws otherwise; the
            // file's first supervisor becomes the logged-in user.
            SystemData system = Get<ISystemsService>().GetSystems().Single();
            ProgramContext.Current.System.CurrentSystem = system;
            ProgramContext.Current.Authentication.AuthenticatedUser = Get<IUsersService>().GetUsersBySystem(system.ID).First(user => user.Role == UserRole.Supervisor);
            var persons = Get<IViewModelManager>().CreateViewModel<ViewModelFragmentPersonList>("PersonsTab");
            // MD1 must be a person in the demo data; the selected person is the one the hand-in
            // command acts on.
            persons.SelectedItem = persons.DataItems.Single(person => person.Number == "MD1");
            // IDHandIn 0 marks a hand-out that has no hand-in yet; Single requires the person to
            // hold exactly one such mechanical key.
            HandOut handOut = Get<IHandOutsService>().GetHandOuts(system.ID).Single(h => h.IDPerson == persons.SelectedItem.ID && h.KeyType == HandOutKeyType.MechanicalKey && h.IDHandIn == 0);

            // The key list needs WPF; the toolbar leaves the person for it before it opens it.
            Record.Exception(() => persons.HandInKeyCommand.Execute(null));
            var list = Get<IViewModelManager>().CreateViewModel<ViewModelSelectHandInKeyList>("HandInKeyList");
            // The result of SpinUntil is ignored, so after 10 seconds without rows the test goes
            // on and fails on the lookups that follow.
            SpinWait.SpinUntil(() => list.DataItems.Count > 0, TimeSpan.FromSeconds(10));
            // FindIndex gives -1 when the hand-out's key is not listed; Take(-1) then yields
            // nothing and Last throws.
            int keyRow = list.DataItems.ToList().FindIndex(item => item.ID.ItemType == KeyListItemType.MechanicalKey && item.ID.ID == handOut.IDKey);
            Assert.Equal(Get<IMechanicalKeysService>().GetMechanicalKeyByID(system.ID, handOut.IDKey).IDKeyLine, list.DataItems.Take(keyRow).Last(item => item.ID.ItemType == KeyListItemType.KeyLine).ID.ID);

            KeyListItemAdapter picked = null;
            // The subscriber keeps the adapter that SelectKeyCommand sends; if no message arrives,
            // picked stays null and the cast that follows throws.
            Get<IMessageManager>().Subscribe<HandInKeySelectedMessage>(message => picked = message.SelectedItem);
            list.SelectedItem = list.DataItems[keyRow];
            // The list closes, then the hand-in tells its result in a dialog: both need WPF.
            Record.Exception(() => list.SelectKeyCommand.Execute(null));
            MechanicalKey key = ((KeyListItemMechanicalKeyAdapter)picked).UnderlyingMechanicalKey;
            // The hand-in is built from the picked key's system and hand-out, with the current
            // time and an empty text, and is run directly; anything it throws from WPF is
            // swallowed.
            Record.Exception(() => Get<IHandInActions>().HandInMechanicalKey(new HandIn { IDSystem = key.IDSystem, IDHandOut = key.IDHandOut, CreationDateTime = DateTime.Now, HandInText = string.Empty }, false));

            // The key object taken from the adapter must now read InStock, and the hand-out found
            // at the start must now carry a hand-in ID.
            Assert.Equal(KeyStatus.InStock, key.Status);
            Assert.NotEqual(0, Get<IHandOutsService>().GetHandOutByID(system.ID, handOut.ID).IDHandIn);
        }

        [Fact]
        public void KeysTabShowsTheMechanicalKeysCreatedInANewKeyLineWhenItsNodeOrAllNodesAreOpened()
        {
            // The counters and loaded flags are set for system 1 by hand, without importing demo
            // data.
            Get<ISystemCountersService>().SetDemoSystemCounters(new SystemCounters { IDSystem = IDSystem, NextIDKeyLine = 1, NextIDMechanicalKey = 1 });
            Get<ISystemCountersService>().DataLoaded = true;
            Get<IKeyLinesService>().DataLoaded = true;
            Get<IMechanicalKeysService>().DataLoaded = true;
            // The Keys tab's view model loads its list through the dispatcher, which needs WPF; as
            // it does, the list is loaded and each new key line and key goes to the service.
            IKeyListService keyList = Get<IKeyListService>();
            // items is the collection every later assertion reads.
            ObservableCollection<KeyListItemAdapter> items = keyList.GetKeyListBySystem(IDSystem, true, false);
            keyList.SetDataMode(items, KeyListDataMode.Normal);
            Get<IMessageManager>().Subscribe<KeyLineCreatedMessage>(message => keyList.CreateKeyLine(new KeyListItemKeyLineAdapter(message.KeyLine)));
            Get<IMessageManager>().Subscribe<MechanicalKeyCreatedMessage>(message => keyList.CreateMechanicalKey(new KeyListItemMechanicalKeyAdapter(message.MechanicalKey)));
            KeyLine keyLine = new KeyLine { Name = "Line" };

            // The confirmation dialogs need WPF; the key line and the keys are stored before them.
            Record.Exception(() => Get<IKeyLineActions>().CreateKeyLine(keyLine));
            // keyLine.ID is read only after CreateKeyLine has run, so each key is filed under the
            // ID the action gave the line.
            foreach (string name in new[] { "K1", "K2" })
            {
                Record.Exception(() => Get<IMechanicalKeyActions>().CreateMechanicalKey(new MechanicalKey { IDSystem = IDSystem, IDKeyLine = keyLine.ID, Name = name }));
            }
            // The return value of this call is dropped; the assertions still read items.
            keyList.GetKeyListBySystem(IDSystem, true, false);
            // Single requires exactly one key line among the rows, the one created above.
            var line = (KeyListItemKeyLineAdapter)items.Single(item => item.ID.ItemType == KeyListItemType.KeyLine);

            // "Close all" clicks the open key lines, "Open all" the closed ones.
            if (line.NodeState == ListNodeState.Opened)
                line.ClickNodeCommand.Execute(null);
            // While closed, the line shows only its own row.
            Assert.Single(items);
            line.ClickNodeCommand.Execute(null);
            // When opened, the keys follow their line in the order they were created.
            Assert.Equal(new[] { "Line", "K1", "K2" }, items.Select(item => item.Name));

            // The second round checks that a node closed and reopened by its state lists its keys
            // again.
            line.ClickNodeCommand.Execute(null);
            Assert.Single(items);
            if (line.NodeState == ListNodeState.Closed)
                line.ClickNodeCommand.Execute(null);
            Assert.Equal(new[] { "Line", "K1", "K2" }, items.Select(item => item.Name));
        }

        [Fact]
        public void RemoteTabListsTheControllerThenTheRemotePDsInTheirColumns()
        {
            // A controller with ID 2 and a remote PD with ID 3 are filed under system 1;
            // DataLoaded is set only on the controllers service.
            Get<IControllersService>().DataLoaded = true;
            Get<IControllersService>().CreateController(new Controller { ID = 2, IDSystem = IDSystem, Name = "Gate" });
            Get<IRemotePDsService>().CreateRemotePD(new RemotePD { ID = 3, IDSystem = IDSystem, Name = "Wall" });

            var remoteList = Get<IViewModelManager>().CreateViewModel<ViewModelFragmentRemoteList>("RemoteTab");

            // The controller row comes first and is the controller adapter, with the PD after it.
            Assert.Equal(new[] { "Gate", "Wall" }, remoteList.DataItems.Select(item => item.Name));
            Assert.IsType<RemoteListItemControllerAdapter>(remoteList.DataItems[0]);
            // The list's columns must include the last heartbeat. User 1 is the user set in the
            // constructor, and no further remote list columns are available to them.
            Assert.Contains(remoteList.ListColumns.Fields, field => field.Field == Columns.RemoteList_LastHeartbeat);
            Assert.Empty(Get<IColumnsService>().GetAvailableColumnsByUser(ColumnsSection.RemoteList, IDSystem, 1).Fields);
        }

        [Fact]
        public void CylinderAndKeyListReportsListEveryCylinderAndKeyOfTheSystemGroupMembersIncluded()
        {
            DemoModeTests.ForgetResolvedServices();
            new FMBImporter().LoadDemoData(Path.Combine(Get<ILocationManager>().GetExeLocation(), "DemoData.fmb"), new ProtectedString("demo"));
            // As in the hand-in test, the one system from the demo file becomes current.
            SystemData system = Get<ISystemsService>().GetSystems().Single();
            ProgramContext.Current.System.CurrentSystem = system;

            // The report view needs WPF: the rows are read as the two reports read them before it.
            var cylinders = (List<CylinderListItemCylinderAdapter>)ReportRows("CylinderList");
            // ReportRows returns object; the casts state the list types the two report methods
            // return, and they throw if those types differ.
            var keys = (List<KeyListItemAdapter>)ReportRows("KeyList");

            // Except leaves the expected names that the report lacks, so an empty result means all
            // three cylinders are present; other cylinders may be listed too.
            Assert.Empty(new[] { "Main door", "Office", "Store room" }.Except(cylinders.Select(cylinder => cylinder.Name)));
            // Cylinder rows must follow Position order and hold the service's own cylinder
            // objects, compared element by element.
            Assert.Equal(Get<ICylindersService>().GetCylindersBySystem(system.ID).OrderBy(cylinder => cylinder.Position), cylinders.Select(cylinder => cylinder.UnderlyingCylinder));
            // Keys are sorted by ID on both sides, so only the set of keys counts, not their order
            // in the report.
            Assert.Equal(Get<IElectronicKeysService>().GetElectronicKeysBySystem(system.ID).OrderBy(key => key.ID), keys.OfType<KeyListItemElectronicKeyAdapter>().Select(key => key.UnderlyingElectronicKey).OrderBy(key => key.ID));
            Assert.Equal(Get<IMechanicalKeysService>().GetMechanicalKeysBySystem(system.ID).OrderBy(key => key.ID), keys.OfType<KeyListItemMechanicalKeyAdapter>().Select(key => key.UnderlyingMechanicalKey).OrderBy(key => key.ID));
        }

        /// <summary>
        /// Calls a private static ReportManager method by name with no arguments; a wrong name
        /// makes GetMethod return null, and Invoke then throws.
        /// </summary>
        private static object ReportRows(string method)
        {
            return typeof(ReportManager).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        }

        [Fact]
        public void RemoteTabOfASystemWhoseControllerIsNotSetUpListsItBlank()
        {
            // Nothing is created here, so the system set in the constructor has no controller; the
            // list must still show exactly one controller row.
            var remoteList = Get<IViewModelManager>().CreateViewModel<ViewModelFragmentRemoteList>("RemoteTab");

            Assert.IsType<RemoteListItemControllerAdapter>(Assert.Single(remoteList.DataItems));
        }
    }
}
