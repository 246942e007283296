/*
 * Exercises the cylinder, group, key line, key group, mechanical key, schedule template, column,
 * event log, audit trail and lockchart access jobs against the demo-mode services resolved through
 * the ServiceLocator. The constructor rebuilds every registration, sets the current system and a
 * master C-key in ProgramContext, seeds the system counters and marks the core services loaded, so
 * every test starts from the same IDs. Helpers store cylinders and keys straight through the
 * services, bypassing the actions. Each test then drives an action, a view model or a lockchart
 * transition and checks what was stored. Jobs that end in a dialog are run inside
 * Record.Exception, and only the state written before that dialog is asserted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ElvoTor.Actions;
using ElvoTor.Actions.Interfaces;
using ElvoTor.AppFlow;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.FileFormats.Backup.DataParts;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Schedules;
using ElvoTor.UIModel.CylinderAccesses;
using ElvoTor.UIModel.Lockchart;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Lockchart;
using ElvoTor.Utils.Lockchart.Base;
using ElvoTor.Utils.LazyFinders;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Messages.Columns;
using ElvoTor.Parameters.Columns;
using ElvoTor.UIModel.Columns;
using ElvoTor.ViewModels.Views.Columns;
using ElvoTor.ViewModels.Views.Cylinders;
using ElvoTor.ViewModels.Views.Events;
using ElvoTor.ViewModels.Views.Keys;
using ElvoTor.ViewModels.Views.ScheduleTemplates;
using ElvoTor.ViewModels.Views.AuditTrail;
using ElvoTor.Parameters.AuditTrail;
using ElvoTor.Parameters.Cylinders;
using ElvoTor.DataModel.Lists.AuditTrailList;
using ElvoTor.Parameters.Cards;
using ElvoTor.Messages.KeyLines;
using ElvoTor.Parameters.Events;
using ElvoTor.Types.Events;
using Xunit;

namespace ElvoTor.Tests
{
    /// <summary>
    /// The cylinder, group, key line and key group jobs, and the lockchart rules they rest on, in
    /// demo mode. Their confirmation dialogs need WPF, so the jobs are checked by what they stored.
    /// </summary>
    [Collection("ServiceLocator")]
    public class CylinderTests
    {
        /// <summary>
        /// Every entity the helpers build belongs to this system, and every lookup passes the same
        /// ID. A mismatch would make the service lookups return null instead of the stored objects.
        /// </summary>
        private const int IDSystem = 1;

        /// <summary>
        /// xUnit builds a new instance for each fact, so this setup runs before every test.
        /// Membership in the ServiceLocator collection makes xUnit run the tests of that collection
        /// one at a time, so the static locator and ProgramContext are never shared by two running
        /// tests.
        /// </summary>
        public CylinderTests()
        {
            // Every registration is made anew, so each test gets its own service instances rather
            // than those left behind by the previous test.
            AppController appController = new AppController();
            appController.RegisterManagers();
            appController.RegisterDemoModeManagers();
            appController.RegisterDemoModeTransceivers();
            appController.RegisterServices();
            appController.RegisterActions();

            // Actions that create entities take their system from here. The schedule template test
            // checks that IDSystem is copied onto the new template.
            ProgramContext.Current.System.CurrentSystem = new SystemData() { ID = IDSystem, SystemNumber = "100200" };
            // A master C-key is the default. The refusal test swaps in a SubMaster with its own
            // C-key accesses, which shows that the edit-mode transitions consult the authenticated
            // C-key.
            ProgramContext.Current.Authentication.AuthenticatedCKey = new CKey() { Type = CKeyType.Master };
            Get<ISystemCountersService>().SetDemoSystemCounters(new SystemCounters() { IDSystem = IDSystem, NextIDCylinder = 10, NextCylinderAccessesIndex = 10, NextIDKeyLine = 5, NextIDJob = 1, NextIDScheduleTemplate = 7 });
            // Only these four services are flagged as loaded here. Tests that use key lines,
            // electronic or mechanical keys, or the event services set the flag themselves before
            // touching them.
            Get<ISystemCountersService>().DataLoaded = true;
            Get<ICylindersService>().DataLoaded = true;
            Get<ICylinderGroupsService>().DataLoaded = true;
            Get<IAccessesService>().DataLoaded = true;

            // The lockchart transitions and the lazy finders keep the services they resolve in
            // static fields; each test registers new ones, so they are made to resolve them again.
            foreach (Type type in new[] { typeof(LockchartAccessesTransitionBase), typeof(CKeyLazyFinder), typeof(CylinderLazyFinder), typeof(ElectronicKeyLazyFinder), typeof(KeyGroupLazyFinder), typeof(MechanicalKeyLazyFinder), typeof(PersonLazyFinder), typeof(UserLazyFinder) })
            {
                // Every non-public static field of these types is set to null, not only the cached
                // services. The finders and transitions then resolve fresh services from the new
                // registrations on their next use.
                foreach (FieldInfo field in type.GetFields(BindingFlags.NonPublic | BindingFlags.Static))
                {
                    field.SetValue(null, null);
                }
            }
        }

        /// <summary>
        /// The service is resolved on every call, so the result always comes from the current
        /// test's registrations.
        /// </summary>
        private static T Get<T>()
        {
            return ServiceLocator.Current.GetService<T>();
        }

        /// <summary>
        /// Stores the cylinder through the service rather than the create job, so no counter is
        /// used and the cylinder starts Installed at the given position. AccessesIndex equals the
        /// ID, which lets tests address access columns by cylinder ID. Both sides are programmed as
        /// Functional in group 1, with the B-side UID offset by 100. Tests clear ProgrammedModeA
        /// afterwards to make side A unprogrammed.
        /// </summary>
        private static Cylinder NewCylinder(int id, CylinderType type, int position, int idCylinderGroup = 0)
        {
            Cylinder cylinder = new Cylinder
            {
                ID = id, IDSystem = IDSystem, Type = type, Position = position, AccessesIndex = id, IDCylinderGroup = idCylinderGroup, Status = CylinderStatus.Installed,
                COptionsA = new CLIQAPICOptions(new byte[0]), COptionsB = new CLIQAPICOptions(new byte[0]),
                ProgrammedModeA = CLIQAPIProgrammingMode.Functional, CLIQGroupA = 1, CLIQUIDA = id,
                ProgrammedModeB = CLIQAPIProgrammingMode.Functional, CLIQGroupB = 1, CLIQUIDB = id + 100
            };
            Get<ICylindersService>().CreateCylinder(cylinder);
            return cylinder;
        }

        /// <summary>
        /// Returns the stored accesses of the key, creating them if there are none. A repeated call
        /// for the same key therefore reaches the accesses already stored, so a later call sees
        /// changes made by the jobs.
        /// </summary>
        private static Accesses AccessesOf(AccessesKeyType keyType, int idKey)
        {
            return Get<IAccessesService>().GetAccessesByID(IDSystem, keyType, idKey) ?? Get<IAccessesService>().CreateAccesses(IDSystem, keyType, idKey);
        }

        /// <summary>
        /// The loaded flag is set on every call, so a test needs no separate setup for electronic
        /// keys. Leaving idKeyGroup at its default keeps the key outside key group 2, the group the
        /// tests use.
        /// </summary>
        private static ElectronicKey NewElectronicKey(int id, int idKeyGroup = 0)
        {
            Get<IElectronicKeysService>().DataLoaded = true;
            ElectronicKey key = new ElectronicKey { ID = id, IDSystem = IDSystem, IDKeyGroup = idKeyGroup, ProgrammedMode = CLIQAPIProgrammingMode.Functional, CLIQGroup = 2, CLIQUID = id };
            Get<IElectronicKeysService>().CreateElectronicKey(key);
            return key;
        }

        [Fact]
        public void CylinderCreatedGoesInStockWithTheNextCountersAfterTheOthers()
        {
            // Cylinder 1 already sits at position 1, so the created cylinder must land at position
            // 2, after the last item.
            NewCylinder(1, CylinderType.MM, 1);
            Cylinder cylinder = new Cylinder { Name = "Door", Type = CylinderType.MM, COptionsA = new CLIQAPICOptions(new byte[0]), COptionsB = new CLIQAPICOptions(new byte[0]) };

            // The confirmation dialog needs WPF; the cylinder is stored before it.
            Record.Exception(() => Get<ICylinderActions>().CreateCylinder(cylinder, null));

            // The new cylinder takes ID 10 and AccessesIndex 10 from the seeded counters, rather
            // than following the highest existing ID. It enters stock instead of being installed,
            // and it is marked as created manually.
            Assert.Same(cylinder, Get<ICylindersService>().GetCylinderByID(IDSystem, 10));
            Assert.Equal(10, cylinder.AccessesIndex);
            Assert.Equal(CylinderStatus.InStock, cylinder.Status);
            Assert.Equal(CylinderCreationMode.Manually, cylinder.CreationMode);
            Assert.Equal(2, cylinder.Position);
        }

        [Fact]
        public void CylinderUpdatedInItsGroupIsSavedWithoutMovingIt()
        {
            Cylinder cylinder = NewCylinder(1, CylinderType.MM, 1);
            cylinder.Name = "Gate";

            // The cylinder keeps IDCylinderGroup 0, so the update stores the new name without
            // repositioning the cylinder.
            Get<ICylinderActions>().UpdateCylinder(cylinder, false, false);

            Assert.Equal("Gate", Get<ICylindersService>().GetCylinderByID(IDSystem, 1).Name);
            Assert.Equal(1, cylinder.Position);
        }

        [Fact]
        public void CylinderMovedDownSwapsWithTheNextCylinderOrGoesBelowTheNextGroup()
        {
            // The starting order is cylinder 1 at 1, cylinder 2 at 2, group 3 at 3, and group
            // member 4 at 4.
            Cylinder first = NewCylinder(1, CylinderType.MM, 1);
            Cylinder second = NewCylinder(2, CylinderType.MM, 2);
            CylinderGroup group = new CylinderGroup { ID = 3, IDSystem = IDSystem, Position = 3, CylinderQty = 1 };
            Get<ICylinderGroupsService>().CreateCylinderGroup(group);
            Cylinder member = NewCylinder(4, CylinderType.MM, 4, 3);

            // The next item is a plain cylinder, so the two swap: first moves to 2 and second to
            // 1.
            Get<ICylinderActions>().MoveCylinderDown(new CylinderListItemCylinderAdapter(first), true);
            Assert.Equal(new[] { 2, 1 }, new[] { first.Position, second.Position });

            // The next item is now a group. First skips the whole group, which shifts up one
            // place: group 3 goes to 2, its member goes to 3, and first goes to 4.
            Get<ICylinderActions>().MoveCylinderDown(new CylinderListItemCylinderAdapter(first), true);
            Assert.Equal(new[] { 2, 3, 4 }, new[] { group.Position, member.Position, first.Position });
        }

        [Fact]
        public void CylinderMovedUpSwapsWithThePreviousCylinderOrGoesAboveThePreviousGroup()
        {
            // The starting order is group 3 at 1, its member at 2, cylinder 1 at 3 and cylinder 2
            // at 4.
            CylinderGroup group = new CylinderGroup { ID = 3, IDSystem = IDSystem, Position = 1, CylinderQty = 1 };
            Get<ICylinderGroupsService>().CreateCylinderGroup(group);
            Cylinder member = NewCylinder(4, CylinderType.MM, 2, 3);
            Cylinder first = NewCylinder(1, CylinderType.MM, 3);
            Cylinder second = NewCylinder(2, CylinderType.MM, 4);

            // The previous item is a plain cylinder, so the two swap: second moves to 3 and first
            // to 4.
            Get<ICylinderActions>().MoveCylinderUp(new CylinderListItemCylinderAdapter(second), true);
            Assert.Equal(new[] { 4, 3 }, new[] { first.Position, second.Position });

            // The previous item is now a group member, so second jumps above the whole group and
            // takes position 1. The group and its member each move down one place, to 2 and 3.
            Get<ICylinderActions>().MoveCylinderUp(new CylinderListItemCylinderAdapter(second), true);
            Assert.Equal(new[] { 1, 2, 3 }, new[] { second.Position, group.Position, member.Position });
        }

        [Fact]
        public void CylinderDeletedLeavesItsGroupItsAccessesAndThePositionsBehindIt()
        {
            // Group 3 holds cylinders 1 and 2, at positions 2 and 3. Cylinder 4 stands alone after
            // them at position 4. Because AccessesIndex equals the ID, key 1 has accesses for
            // cylinder 1 at index 1 and for cylinder 2 at index 2.
            CylinderGroup group = new CylinderGroup { ID = 3, IDSystem = IDSystem, Position = 1, CylinderQty = 2, AccessesIndex = 3 };
            Get<ICylinderGroupsService>().CreateCylinderGroup(group);
            Cylinder deleted = NewCylinder(1, CylinderType.EE, 2, 3);
            NewCylinder(2, CylinderType.EE, 3, 3);
            Cylinder after = NewCylinder(4, CylinderType.EE, 4);
            Accesses keyAccesses = AccessesOf(AccessesKeyType.ElectronicKey, 1);
            keyAccesses.SetAccess(1, AccessTypes.Get(AccessType.ON, AccessType.ON));
            keyAccesses.SetAccess(2, AccessTypes.Get(AccessType.ON, AccessType.OFF));
            Get<IAccessesService>().UpdateAccesses(keyAccesses);

            // After the deletion, the cylinder is gone and the group count falls from 2 to 1. Only
            // the cell at index 1 is cleared, and the cylinder behind closes the gap by moving
            // from 4 to 3.
            Get<ICylinderActions>().DeleteCylinder(new CylinderListItemCylinderAdapter(deleted), false, true);

            Assert.Null(Get<ICylindersService>().GetCylinderByID(IDSystem, 1));
            Assert.Equal(1, group.CylinderQty);
            Assert.True(keyAccesses.GetAccess(1).IsEmpty());
            Assert.Equal(AccessType.ON, keyAccesses.GetAccess(2).A);
            Assert.Equal(3, after.Position);
        }

        [Fact]
        public void CylinderGroupCardListsItsCylindersCheckedFirstThenTheUngroupedOnes()
        {
            // The group is never stored, so the job reads only its ID. Cylinders 4 and 5 belong to
            // it, cylinder 1 is ungrouped, and cylinder 6 belongs to group 7.
            CylinderGroup group = new CylinderGroup { ID = 3, IDSystem = IDSystem, Position = 2, CylinderQty = 2 };
            NewCylinder(1, CylinderType.MM, 1);
            NewCylinder(5, CylinderType.MM, 4, 3);
            NewCylinder(4, CylinderType.MM, 3, 3);
            NewCylinder(6, CylinderType.MM, 5, 7);

            var items = Get<ICylinderGroupActions>().GetGroupedAndUngroupedCylinders(group);

            // Members come first in position order, 4 at 3 and then 5 at 4, followed by the
            // ungrouped cylinder 1. Cylinder 6 belongs to another group and is left out entirely.
            Assert.Equal(new[] { 4, 5, 1 }, items.Select(i => i.Cylinder.ID).ToArray());
            Assert.Equal(new[] { true, true, false }, items.Select(i => i.Checked).ToArray());
        }

        [Fact]
        public void KeyLineCreatedTakesTheNextIDItsPositionAndItsAccesses()
        {
            // Key lines are not flagged loaded in the constructor, so this test flags them before
            // creating one.
            Get<IKeyLinesService>().DataLoaded = true;
            KeyLine keyLine = new KeyLine { Name = "Line", Marking = "L1" };

            // The confirmation dialog needs WPF; the key line is stored before it.
            Record.Exception(() => Get<IKeyLineActions>().CreateKeyLine(keyLine));

            // The ID comes from the NextIDKeyLine counter, which was seeded at 5.
            Assert.Equal(5, keyLine.ID);
            Assert.Equal(100004, keyLine.LinePosition);
            Assert.Equal(KeyCreationMode.Manually, keyLine.CreationMode);
            Assert.Same(keyLine, Get<IKeyLinesService>().GetKeyLineByID(IDSystem, 5));
            // Creating a key line also creates its accesses row, under the KeyLine key type and
            // the new ID.
            Assert.NotNull(Get<IAccessesService>().GetAccessesByID(IDSystem, AccessesKeyType.KeyLine, 5));
        }

        [Fact]
        public void KeyGroupListsTheCylindersItOpensWithTheirSides()
        {
            // Only the ID of the key group is used. Its accesses are stored under KeyGroup 2.
            KeyGroup keyGroup = new KeyGroup { ID = 2, IDSystem = IDSystem };
            NewCylinder(1, CylinderType.E_, 1);
            NewCylinder(2, CylinderType.EE, 2);
            NewCylinder(3, CylinderType.EE, 3);
            Accesses accesses = AccessesOf(AccessesKeyType.KeyGroup, 2);
            // Single-sided cylinder 1 has ON on its only side. Cylinder 2 has OFF on A and Plus on
            // B. Cylinder 3 has OFF on A and Minus on B.
            accesses.SetAccess(1, AccessTypes.Get(AccessType.ON));
            accesses.SetAccess(2, AccessTypes.Get(AccessType.OFF, AccessType.Plus));
            accesses.SetAccess(3, AccessTypes.Get(AccessType.OFF, AccessType.Minus));

            // GetCylinderAccesses is reached through the concrete KeyGroupActions class.
            var items = ((KeyGroupActions)Get<IKeyGroupActions>()).GetCylinderAccesses(keyGroup);

            // Cylinder 3 is dropped, so Minus does not count as opening while Plus does. A
            // single-sided cylinder reports CylinderSide.None rather than a side.
            Assert.Equal(new[] { 1, 2 }, items.Select(i => i.IDCylinder).ToArray());
            Assert.Equal(new[] { CylinderSide.None, CylinderSide.BSide }, items.Select(i => i.Side).ToArray());
        }

        [Fact]
        public void MechanicalKeyReportCountsOnlyTheMechanicalSidesChosen()
        {
            MechanicalKey mechanicalKey = new MechanicalKey { ID = 1, IDSystem = IDSystem, IDKeyLine = 4 };
            NewCylinder(1, CylinderType.EM, 1);
            NewCylinder(2, CylinderType.MM, 2);
            Accesses accesses = AccessesOf(AccessesKeyType.KeyLine, 4);
            accesses.SetAccess(1, AccessTypes.Get(AccessType.ON, AccessType.ON));
            accesses.SetAccess(2, AccessTypes.Get(AccessType.ON, AccessType.ON));

            var bothSides = Get<IMechanicalKeyActions>().GetCylinderAccessesForReports(mechanicalKey, true, true);
            var sideAOnly = Get<IMechanicalKeyActions>().GetCylinderAccessesForReports(mechanicalKey, true, false);

            // With both sides chosen, the electronic-mechanical cylinder 1 counts only its B side
            // as mechanical. The double-mechanical cylinder 2 counts both sides.
            Assert.Equal(new[] { CylinderSide.BSide, CylinderSide.Both }, bothSides.Select(i => i.Side).ToArray());
            // With only side A chosen, cylinder 1 has nothing mechanical left and drops out.
            // Cylinder 2 is listed with ASide alone.
            Assert.Equal(new[] { 2 }, sideAOnly.Select(i => i.IDCylinder).ToArray());
            Assert.Equal(CylinderSide.ASide, sideAOnly[0].Side);
        }

        /// <summary>
        /// Stores the key directly through the service, skipping the key line counts that
        /// UpdateMechanicalKey maintains.
        /// </summary>
        private static MechanicalKey NewMechanicalKey(int id, int idKeyLine)
        {
            Get<IMechanicalKeysService>().DataLoaded = true;
            MechanicalKey mechanicalKey = new MechanicalKey { ID = id, IDSystem = IDSystem, IDKeyLine = idKeyLine, Name = "Key", CreationMode = KeyCreationMode.Manually };
            Get<IMechanicalKeysService>().CreateMechanicalKey(mechanicalKey);
            return mechanicalKey;
        }

        [Fact]
        public void MechanicalKeyEditedOnItsCardIsSavedAndAnnounced()
        {
            MechanicalKey mechanicalKey = NewMechanicalKey(1, 4);
            MechanicalKey announced = null;
            // Subscribing before the save lets the test capture the message that the save
            // publishes.
            Get<IMessageManager>().Subscribe<MechanicalKeyUpdatedMessage>(m => announced = m.MechanicalKey);
            // The card reads this parameter when the view model is created, so the parameter must
            // be added first.
            Get<IParameterManager>().AddParameter(new ShowCardParameter(mechanicalKey));
            ViewModelMechanicalKeyCard card = Get<IViewModelManager>().CreateViewModel<ViewModelMechanicalKeyCard>("ViewMechanicalKeyCard");

            card.Name = "Cellar";
            card.SaveCommand.Execute(null);

            Assert.Equal("Cellar", Get<IMechanicalKeysService>().GetMechanicalKeyByID(IDSystem, 1).Name);
            // The message carries the same key instance that was edited, not a copy.
            Assert.Same(mechanicalKey, announced);
        }

        [Fact]
        public void MechanicalKeyMovedToAnotherKeyLineIsCountedThere()
        {
            Get<IKeyLinesService>().DataLoaded = true;
            KeyLine from = new KeyLine { ID = 4, IDSystem = IDSystem, MechanicalKeyQty = 2 };
            KeyLine to = new KeyLine { ID = 5, IDSystem = IDSystem, MechanicalKeyQty = 0 };
            Get<IKeyLinesService>().CreateKeyLine(from);
            Get<IKeyLinesService>().CreateKeyLine(to);
            MechanicalKey mechanicalKey = NewMechanicalKey(1, 4);

            mechanicalKey.IDKeyLine = 5;
            Get<IMechanicalKeyActions>().UpdateMechanicalKey(mechanicalKey);

            Assert.Equal(1, from.MechanicalKeyQty);
            Assert.Equal(1, to.MechanicalKeyQty);
            Assert.Equal(5, Get<IMechanicalKeysService>().GetPreviousAssignedKeyLine(mechanicalKey));
        }

        [Fact]
        public void ScheduleTemplateCreatedTakesTheNextIDOfTheCurrentSystem()
        {
            ScheduleTemplate template = new ScheduleTemplate { Name = "Nights" };

            // The confirmation dialog needs WPF; the template is stored before it.
            Record.Exception(() => Get<IScheduleTemplatesActions>().CreateScheduleTemplate(template));

            // The ID comes from NextIDScheduleTemplate, which was seeded at 7. IDSystem comes from
            // ProgramContext's current system, not from the template.
            Assert.Equal(7, template.ID);
            Assert.Equal(IDSystem, template.IDSystem);
            Assert.Contains(template, Get<IScheduleTemplatesService>().GetScheduleTemplatesBySystem(IDSystem));
        }

        [Fact]
        public void ScheduleTemplateCardSavesTheScheduleSetInItsEditor()
        {
            // No ShowCardParameter is added, so the card opens on a new template.
            ViewModelScheduleTemplateCard card = Get<IViewModelManager>().CreateViewModel<ViewModelScheduleTemplateCard>("ViewScheduleTemplateCard");
            card.Name = "Night shift";
            card.Schedule.KeyStandardSchedule.Monday.Enabled = true;

            // The confirmation dialog and closing the card need WPF; the template is stored before them.
            Record.Exception(() => card.SaveCommand.Execute(null));

            // Exactly one template exists for the system, so the save stored a new one rather than
            // several.
            ScheduleTemplate saved = Assert.Single(Get<IScheduleTemplatesService>().GetScheduleTemplatesBySystem(IDSystem));
            // The save records the Standard mode, and ScheduleData holds a KeyStandardSchedule
            // with Monday enabled, as set in the editor.
            Assert.Equal(KeyScheduleMode.Standard, saved.ScheduleMode);
            Assert.True(((KeyStandardSchedule)saved.ScheduleData).Monday.Enabled);
        }

        [Fact]
        public void ColumnsChosenForAListAreSavedForTheUserAndAnnounced()
        {
            // Column choices are stored per user, so an authenticated user with ID 2 is needed.
            // Initialize must run before the view model reads the columns.
            ProgramContext.Current.Authentication.AuthenticatedUser = new User { ID = 2, IDSystem = IDSystem };
            Get<IColumnsService>().Initialize();
            ColumnsDataModel announced = null;
            Get<IMessageManager>().Subscribe<ColumnsChangedMessage>(m => announced = m.ColumnsDataModel);
            Get<IParameterManager>().AddParameter(new ColumnsSectionParameter(ColumnsSection.LockchartCylinders, null));
            ViewModelSelectColumns viewModel = Get<IViewModelManager>().CreateViewModel<ViewModelSelectColumns>("ViewSelectColumns");
            // The first selected column is moved back to the available list. The Save command then
            // stores both lists for user 2 in this system.
            ColumnsInformation removed = viewModel.SelectedColumns[0];

            viewModel.RemoveCommand.Execute(removed);
            viewModel.SaveCommand.Execute(null);

            // After saving, the removed column is gone from the user's selected fields and listed
            // among the available ones. The message names the LockchartCylinders section.
            Assert.DoesNotContain(removed, Get<IColumnsService>().GetColumnsByUser(ColumnsSection.LockchartCylinders, IDSystem, 2).Fields);
            Assert.Contains(removed, Get<IColumnsService>().GetAvailableColumnsByUser(ColumnsSection.LockchartCylinders, IDSystem, 2).Fields);
            Assert.Equal(ColumnsSection.LockchartCylinders, announced.Collection);
        }

        [Fact]
        public void CylinderEventLogsListItsStatusChangesAndTheKeysWhoseAccessChanged()
        {
            Get<IEventsStatusChangeService>().DataLoaded = true;
            Get<IEventsAccessChangeService>().DataLoaded = true;
            // Setting the status by hand stands in for the broken job, which marks the cylinder
            // before recording the change.
            Cylinder cylinder = NewCylinder(1, CylinderType.EE, 1);
            cylinder.Status = CylinderStatus.Broken;
            ElectronicKey key = NewElectronicKey(6);
            key.Name = "Anna's key";
            // As the broken job does once its notes dialog is closed.
            Get<IStatusChangedActions>().AddStatusChange(cylinder, DateTime.Now, CylinderStatus.Broken, "Dropped");
            // The status event and the access change event are both generated here. The access
            // event names electronic key 6 on side B, as a required access setting.
            Get<IEventActions>().GenerateCylinderStatusChangeEvent(cylinder, DateTime.Now, new CKey(), "Dropped");
            Get<IEventActions>().GenerateCylinderAccessChangeEvent(cylinder, LockchartAccessSide.B, DateTime.Now, new CKey(), EventAccessChangedElementType.ElectronicKey, 6, EventAccessChangeType.SettingAccessRequired);
            Get<IParameterManager>().AddParameter(new ShowEventLogsParameter(cylinder));

            // The view model reads the cylinder from ShowEventLogsParameter when it is created.
            ViewModelEventLogs viewModel = Get<IViewModelManager>().CreateViewModel<ViewModelEventLogs>("ViewEventLogs");

            Assert.Equal("Dropped", viewModel.StatusItems.Single().Comments);
            // The access item's name is resolved from electronic key 6. The side is shown as the
            // letter "B".
            Assert.Equal("Anna's key", viewModel.AccessItems.Single().Name);
            Assert.Equal("B", viewModel.AccessItems.Single().Side);
        }

        [Fact]
        public void CylinderAuditTrailListsTheEventsOfTheSideChosen()
        {
            Cylinder cylinder = NewCylinder(1, CylinderType.EE, 1);
            ElectronicKey key = NewElectronicKey(6);
            key.Name = "Anna's key";
            IAuditTrailCylindersService auditTrails = Get<IAuditTrailCylindersService>();
            // Two items are stored. The first names key 6 and leaves CylinderSide at its default.
            // The second is on side B and names no key.
            auditTrails.CreateAuditTrailItem(new CylinderAuditTrailItem { IDSystem = IDSystem, IDCylinder = 1, IDElectronicKey = 6, DateTime = DateTime.Now });
            auditTrails.CreateAuditTrailItem(new CylinderAuditTrailItem { IDSystem = IDSystem, IDCylinder = 1, CylinderSide = (byte)LockchartAccessSide.B, DateTime = DateTime.Now });
            Get<IParameterManager>().AddParameter(new CylinderAuditTrailCylinderParameter(cylinder));
            // The side parameter chooses a single side, and the list then shows one item only: the
            // first one, named after key 6.
            Get<IParameterManager>().AddParameter(new CylinderSideSelectedParameter(true, false));

            ViewModelCylinderAuditTrailList viewModel = Get<IViewModelManager>().CreateViewModel<ViewModelCylinderAuditTrailList>("ViewCylinderAuditTrailList");

            Assert.Equal("Anna's key", viewModel.Items.Single().ElementName);
        }

        [Fact]
        public void AuditTrailOfADoubleElectronicCylinderAsksTheSideFirst()
        {
            // On a double electronic cylinder the job stops to ask which side to show, and that
            // dialog throws here. A missing exception would mean the job ended without asking.
            Cylinder cylinder = NewCylinder(1, CylinderType.EE, 1);

            // The side dialog needs WPF: the job reaches it instead of ending unseen.
            Assert.NotNull(Record.Exception(() => Get<ICylinderActions>().ViewAuditTrail(cylinder)));
        }

        [Fact]
        public void AuditTrailOfAnElectronicMechanicalCylinderOpensTheListOfItsElectronicSide()
        {
            Cylinder cylinder = NewCylinder(1, CylinderType.EM, 1);

            // The audit trail list needs WPF: the job hands it the cylinder and opens it, asking no side.
            Assert.NotNull(Record.Exception(() => Get<ICylinderActions>().ViewAuditTrail(cylinder)));
            // The parameter is set before the list is opened, so it survives the failed view and
            // shows the job picked the cylinder without asking for a side.
            Assert.Same(cylinder, Get<IParameterManager>().GetParameter<CylinderAuditTrailCylinderParameter>().Cylinder);
        }

        [Fact]
        public void KeyOpensOnlyTheSidesItHasOnOrPlusOn()
        {
            LockchartAccessesUtils utils = new LockchartAccessesUtils();
            Cylinder single = new Cylinder { Type = CylinderType._E };
            Cylinder electronicMechanical = new Cylinder { Type = CylinderType.EM };

            // On a single electronic cylinder, None paired with Plus opens, while ON paired with
            // Minus does not.
            Assert.Equal(CanKeyOpenCylinderType.Yes, utils.CanElectronicKeyOpenCylinder(single, AccessTypes.Get(AccessType.None, AccessType.Plus)));
            Assert.Equal(CanKeyOpenCylinderType.No, utils.CanElectronicKeyOpenCylinder(single, AccessTypes.Get(AccessType.ON, AccessType.Minus)));
            // An electronic key with ON on both sides opens both sides of an electronic-mechanical
            // cylinder. A mechanical key with the same cells opens only its B side.
            Assert.Equal(CanKeyOpenCylinderType.Both, utils.CanElectronicKeyOpenCylinder(electronicMechanical, AccessTypes.Get(AccessType.ON, AccessType.ON)));
            Assert.Equal(CanKeyOpenCylinderType.BSide, utils.CanMechanicalKeyOpenCylinder(electronicMechanical, AccessTypes.Get(AccessType.ON, AccessType.ON)));
            // The four report flags narrow the electronic result to one side. The first flag alone
            // yields ASide and the last alone yields BSide.
            Assert.Equal(CanKeyOpenCylinderType.ASide, utils.CanElectronicKeyOpenCylinderForReports(electronicMechanical, AccessTypes.Get(AccessType.ON, AccessType.ON), true, false, false, false));
            Assert.Equal(CanKeyOpenCylinderType.BSide, utils.CanElectronicKeyOpenCylinderForReports(electronicMechanical, AccessTypes.Get(AccessType.ON, AccessType.ON), false, false, false, true));
        }

        [Fact]
        public void ClickOnARequestedKeyCellCancelsTheRequestAndFreesThePlannedCylinder()
        {
            Cylinder cylinder = NewCylinder(1, CylinderType.EE, 1);
            // The cylinder is already planned. Cell 1 holds ON on A and a pending Plus on B.
            cylinder.JobElementStatus = JobElementStatus.CylinderPlanned;
            ElectronicKey key = NewElectronicKey(6);
            Accesses accesses = AccessesOf(AccessesKeyType.ElectronicKey, 6);
            accesses.SetAccess(1, AccessTypes.Get(AccessType.ON, AccessType.Plus));

            // Clicking side B cancels the pending Plus, setting B to OFF. Side A keeps ON, and the
            // cylinder's planned status is cleared back to None.
            Assert.True(new LockchartAccessesElectronicKeyForCylinderEditModeTransition().Transition(cylinder, key, LockchartAccessSide.B, true));

            Assert.Equal(AccessType.ON, accesses.GetAccessA(1));
            Assert.Equal(AccessType.OFF, accesses.GetAccessB(1));
            Assert.Equal(JobElementStatus.None, cylinder.JobElementStatus);
        }

        [Fact]
        public void DynamicKeyListHoldsItsGrantedSidesAndTheChangesToWrite()
        {
            Cylinder cylinder = NewCylinder(1, CylinderType.EE, 1);
            Cylinder unprogrammed = NewCylinder(2, CylinderType.E_, 2);
            unprogrammed.ProgrammedModeA = CLIQAPIProgrammingMode.None;
            ElectronicKey key = NewElectronicKey(6);
            Accesses accesses = AccessesOf(AccessesKeyType.ElectronicKey, 6);
            // Cylinder 1 is double electronic and programmed on both sides. Cylinder 2 is
            // single-sided with side A unprogrammed, so its ON_ON cell is left out of the list.
            accesses.SetAccess(1, AccessTypes.Get(AccessType.ON_OFF, AccessType.Plus_ON));
            accesses.SetAccess(2, AccessTypes.Get(AccessType.ON_ON));
            List<LOALListItem> added = new List<LOALListItem>();
            List<LOALListItem> removed = new List<LOALListItem>();

            // The added and removed lists are passed by reference and filled alongside the
            // returned list.
            var list = Get<ILockchartActions>().GenerateDynamicKeyLOALList(key, ref added, ref removed);

            // Both programmed sides of cylinder 1 are listed. Only B, whose cell is Plus_ON, is in
            // the added list, and nothing is removed.
            Assert.Equal(new[] { LockchartAccessSide.A, LockchartAccessSide.B }, list.Select(i => i.CylinderSide).ToArray());
            Assert.Equal(LockchartAccessSide.B, added.Single().CylinderSide);
            Assert.Empty(removed);
        }

        [Fact]
        public void ClickOnAKeyCellPlansTheCylinderJobOfItsSide()
        {
            Cylinder cylinder = NewCylinder(1, CylinderType.EE, 1);
            ElectronicKey key = NewElectronicKey(6);
            Accesses accesses = AccessesOf(AccessesKeyType.ElectronicKey, 6);
            accesses.SetAccess(1, AccessTypes.Get(AccessType.ON, AccessType.OFF));

            // Clicking side A of a granted ON cell turns it into a pending Minus. The cylinder is
            // marked planned and a job is stored for removing key 6's permission on side A.
            Assert.True(new LockchartAccessesElectronicKeyForCylinderEditModeTransition().Transition(cylinder, key, LockchartAccessSide.A, true));

            Assert.Equal(AccessType.Minus, accesses.GetAccessA(1));
            Assert.Equal(JobElementStatus.CylinderPlanned, cylinder.JobElementStatus);
            Assert.NotNull(Get<ICylinderJobsService>().GetCylinderJob(IDSystem, 1, JobType.Authorizations, JobReason.RemoveElectronicKeyPermission, 6, LockchartAccessSide.A));
        }

        [Fact]
        public void ClickOnAKeyCellIsRefusedWhereTheSideIsNotProgrammedOrTheCKeyHasNoAccess()
        {
            Cylinder cylinder = NewCylinder(1, CylinderType.EE, 1);
            cylinder.ProgrammedModeA = CLIQAPIProgrammingMode.None;
            ElectronicKey key = NewElectronicKey(6);
            LockchartAccessesElectronicKeyForCylinderEditModeTransition transition = new LockchartAccessesElectronicKeyForCylinderEditModeTransition();
            // The C-key is replaced after the transition is built, so its checks read the
            // authenticated C-key at call time.
            ProgramContext.Current.Authentication.AuthenticatedCKey = new CKey() { Type = CKeyType.SubMaster };
            Accesses cKeyAccesses = new Accesses();
            // The C-key may set A but not B. Side A is unprogrammed, so both clicks must fail.
            cKeyAccesses.SetAccess(1, AccessTypes.Get(AccessType.NormalCKeyON, AccessType.CKeyOFF));
            ProgramContext.Current.Authentication.CKeyAccesses = cKeyAccesses;

            Assert.False(transition.Transition(cylinder, key, LockchartAccessSide.A, true));
            Assert.False(transition.Transition(cylinder, key, LockchartAccessSide.B, true));
            // Neither refused click creates or changes a cell for key 6.
            Assert.True(AccessesOf(AccessesKeyType.ElectronicKey, 6).GetAccess(1).IsEmpty());
        }

        [Fact]
        public void CancelledKeyGroupRequestIsCancelledOnTheKeysOfTheGroupOnly()
        {
            Cylinder cylinder = NewCylinder(1, CylinderType.E_, 1);
            // The group's CLIQGroup is set, although the test asserts nothing about it. Keys 6 and
            // 7 belong to group 2, and key 8 does not.
            KeyGroup keyGroup = new KeyGroup { ID = 2, IDSystem = IDSystem, CLIQGroup = 3 };
            NewElectronicKey(6, 2);
            NewElectronicKey(7, 2);
            NewElectronicKey(8);
            AccessesOf(AccessesKeyType.KeyGroup, 2).SetAccess(1, AccessTypes.Get(AccessType.Plus));
            AccessesOf(AccessesKeyType.ElectronicKey, 6).SetAccess(1, AccessTypes.Get(AccessType.Plus));
            AccessesOf(AccessesKeyType.ElectronicKey, 7).SetAccess(1, AccessTypes.Get(AccessType.ON));
            AccessesOf(AccessesKeyType.ElectronicKey, 8).SetAccess(1, AccessTypes.Get(AccessType.Plus));

            // Cancelling the group's pending Plus turns the group cell to OFF. Member key 6, which
            // had the same request, is turned to OFF too. Member key 7 keeps its ON, and key 8
            // outside the group keeps its Plus.
            Assert.True(new LockchartAccessesKeyGroupForCylinderEditModeTransition().Transition(cylinder, keyGroup, LockchartAccessSide.Both, true));

            Assert.Equal(AccessType.OFF, AccessesOf(AccessesKeyType.KeyGroup, 2).GetAccessA(1));
            Assert.Equal(AccessType.OFF, AccessesOf(AccessesKeyType.ElectronicKey, 6).GetAccessA(1));
            Assert.Equal(AccessType.ON, AccessesOf(AccessesKeyType.ElectronicKey, 7).GetAccessA(1));
            Assert.Equal(AccessType.Plus, AccessesOf(AccessesKeyType.ElectronicKey, 8).GetAccessA(1));
        }

        [Fact]
        public void HandInTakesBackOnlyTheKeyPartOfEachCell()
        {
            LockchartAccessesTransitionManagerRemoveDynamic transition = new LockchartAccessesTransitionManagerRemoveDynamic();

            // ON_Plus becomes Minus_Plus, and Plus_OFF becomes OFF_OFF. Only the first part of
            // each cell is taken back, and the second part is kept.
            AccessTypes result = transition.Transition(AccessTypes.Get(AccessType.ON_Plus, AccessType.Plus_OFF));
            // Plain ON and OFF_ON come back unchanged.
            AccessTypes plain = transition.Transition(AccessTypes.Get(AccessType.ON, AccessType.OFF_ON));

            Assert.Equal(AccessType.Minus_Plus, result.A);
            Assert.Equal(AccessType.OFF_OFF, result.B);
            Assert.Equal(AccessType.ON, plain.A);
            Assert.Equal(AccessType.OFF_ON, plain.B);
        }

        [Fact]
        public void CopiedKeyPartFollowsTheSourceAndKeepsTheCylinderPart()
        {
            LockchartAccessesElectronicKeyForCopyDynamicKeyAuthorizationsTransition transition = new LockchartAccessesElectronicKeyForCopyDynamicKeyAuthorizationsTransition();

            // The arguments are the source cell first and the target cell second. The result keeps
            // the target's second part (ON, OFF, Minus), while its first part follows the source:
            // ON becomes a Plus request, OFF becomes a Minus request, and Plus matching Plus
            // stays.
            Assert.Equal(AccessType.Plus_ON, transition.Transition(AccessType.ON_OFF, AccessType.ON));
            Assert.Equal(AccessType.Minus_OFF, transition.Transition(AccessType.OFF_ON, AccessType.ON_OFF));
            Assert.Equal(AccessType.Plus_Minus, transition.Transition(AccessType.Plus_OFF, AccessType.Plus_Minus));
        }

        [Fact]
        public void GroupMovedDownGoesBelowTheCylinderAfterItsLastMember()
        {
            // The starting order is group 3 at 1, its member at 2 and the next cylinder at 3.
            CylinderGroup group = new CylinderGroup { ID = 3, IDSystem = IDSystem, Name = "Floor 1", Position = 1, CylinderQty = 1 };
            Get<ICylinderGroupsService>().CreateCylinderGroup(group);
            Cylinder member = NewCylinder(4, CylinderType.MM, 2, 3);
            Cylinder next = NewCylinder(5, CylinderType.MM, 3);

            // The group moves with its member below the next cylinder. The cylinder goes to 1, the
            // group to 2 and the member to 3.
            Get<ICylinderActions>().MoveGroupDown(new CylinderListItemCylinderGroupAdapter(group), true);

            Assert.Equal(new[] { 1, 2, 3 }, new[] { next.Position, group.Position, member.Position });
        }

        [Fact]
        public void CylinderCreatedIntoAGroupIsCountedAndListedAsItsMemberAndMovesTheItemsAfterIt()
        {
            // The group starts with no members at position 1. Cylinder 4 follows it at position 2.
            CylinderGroup group = new CylinderGroup { ID = 3, IDSystem = IDSystem, Name = "Floor 1", Position = 1, AccessesIndex = 3 };
            Get<ICylinderGroupsService>().CreateCylinderGroup(group);
            Cylinder next = NewCylinder(4, CylinderType.MM, 2);
            Cylinder cylinder = new Cylinder { Name = "Door B", Type = CylinderType.MM, COptionsA = new CLIQAPICOptions(new byte[0]), COptionsB = new CLIQAPICOptions(new byte[0]) };

            // The confirmation dialog needs WPF; the cylinder is stored before it.
            Record.Exception(() => Get<ICylinderActions>().CreateCylinder(cylinder, group));

            // The new cylinder becomes the group's only member and is counted in CylinderQty. It
            // takes position 2, right after the group, and pushes cylinder 4 to 3.
            Assert.Equal(new[] { cylinder }, Get<ICylindersService>().GetCylindersByCylinderGroup(group));
            Assert.Equal(1, group.CylinderQty);
            Assert.Equal(new[] { 2, 3 }, new[] { cylinder.Position, next.Position });
        }

        [Fact]
        public void CopiedAuthorizationsReachACylinderWithoutAccesses()
        {
            Cylinder source = NewCylinder(1, CylinderType.EM, 1);
            Cylinder target = NewCylinder(2, CylinderType.EM, 2);
            NewElectronicKey(6);
            Accesses accesses = AccessesOf(AccessesKeyType.ElectronicKey, 6);
            // Only the source column holds a grant, ON on side A of key 6. The target column
            // starts empty.
            accesses.SetAccess(source.AccessesIndex, AccessTypes.Get(AccessType.ON));

            // The source is chosen in a dialog that needs WPF; the copy it starts is run directly.
            typeof(CylinderActions).GetMethod("CopyCylinderAuthorizationsInternally", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Get<ICylinderActions>(), new object[] { source, target });

            // The copied grant reaches the target as a Plus request, not as ON.
            Assert.Equal(AccessType.Plus, accesses.GetAccessA(target.AccessesIndex));
        }

        [Fact]
        public void CylinderCreatedOnItsCardIsWrittenByTheSystemBackup()
        {
            // The test runs on the demo data set up by the other test class, and uses the system
            // that call returns.
            SystemData system = DemoModeTests.StartOnTheDemoData();
            ViewModelCylinderCard card = Get<IViewModelManager>().CreateViewModel<ViewModelCylinderCard>("ViewCylinderCard");
            card.Cylinder.Name = "HC-1";

            // The confirmation dialog needs WPF; the cylinder is stored before it.
            Record.Exception(() => card.SaveCommand.Execute(null));

            // The system backup's progress view needs WPF: the step it runs.
            MBContext backup = new MBContext();
            // The backup content is gathered first and then written. Data is asserted after the
            // write, and the cylinder saved on the card must appear among the system's cylinders.
            backup.GetSystemBackupContent(system.ID);
            backup.WriteSystemBackupContent(new MemoryStream());

            Assert.Contains(backup.Data.Systems.Systems.Single().Cylinders.Cylinders, cylinder => cylinder.Name == "HC-1");
        }
    }
}
