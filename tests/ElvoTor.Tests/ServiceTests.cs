/*
 * Checks the demo-mode services' in-memory stores for persons, users, systems, columns, counters,
 * configuration, keys, cylinders, notifications and events. It also tests the list services that
 * build lockchart, hand-in, broken-or-lost and possession lists from those stores. Each test gets
 * a fresh locator from the constructor, so the stores start empty. Helpers mark a store as loaded
 * and then create entities through its service. The list tests read the returned observable
 * collection again after opening, closing or searching, because those calls change that same
 * collection in place.
 */
using System.Collections.ObjectModel;
using System.Linq;
using ElvoTor.AppFlow;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel.Events;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Events;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lists;
using ElvoTor.Types.Lockchart;
using ElvoTor.Types.Notifications;
using ElvoTor.Types.User;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils.Security;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Keys;
using System.Collections.Generic;
using Xunit;

namespace ElvoTor.Tests
{
    /// <summary>
    /// Shares the xUnit collection of the other test classes, so tests that replace the global
    /// ServiceLocator.Current never run at the same time.
    /// </summary>
    [Collection("ServiceLocator")]
    public class ServiceTests
    {
        private const int IDSystem = 1;

        /// <summary>
        /// Unlike the other test classes, no actions are registered here; only managers, demo
        /// transceivers and services.
        /// </summary>
        public ServiceTests()
        {
            AppController appController = new AppController();
            appController.RegisterManagers();
            appController.RegisterDemoModeManagers();
            appController.RegisterDemoModeTransceivers();
            appController.RegisterServices();
        }

        /// <summary>
        /// Resolves from the locator that the constructor filled for this test instance.
        /// </summary>
        private static T Get<T>()
        {
            return ServiceLocator.Current.GetService<T>();
        }

        /// <summary>
        /// Marks the persons as loaded, as the demo data loader does, and adds the given persons.
        /// </summary>
        private static IPersonsService PersonsWith(params Person[] persons)
        {
            IPersonsService personsService = Get<IPersonsService>();
            personsService.DataLoaded = true;
            foreach (Person person in persons)
            {
                personsService.CreatePerson(person);
            }
            return personsService;
        }

        /// <summary>
        /// Marks the users as loaded, as the demo login does, and adds the given users.
        /// </summary>
        private static IUsersService UsersWith(params User[] users)
        {
            IUsersService usersService = Get<IUsersService>();
            usersService.DataLoaded = true;
            foreach (User user in users)
            {
                usersService.AddDemoUser(user);
            }
            return usersService;
        }

        private static User NewUser(int id, string name, UserRole role)
        {
            return new User { ID = id, IDSystem = IDSystem, Name = name, Role = role };
        }

        private static Person NewPerson(int id, string number, PersonType type)
        {
            return new Person { ID = id, IDSystem = IDSystem, Number = number, Type = type };
        }

        [Fact]
        public void CreatedPersonIsFoundByNumberInAnyCaseAndListedByType()
        {
            // Lookups by number ignore case. The system list is sorted by number ignoring case as
            // well, giving a1, B2, v1 where an ordinal sort would put B2 first; the employee and
            // visitor lists keep that order.
            Person employee = NewPerson(1, "B2", PersonType.Employee);
            Person visitor = NewPerson(2, "v1", PersonType.Visitor);
            Person firstEmployee = NewPerson(3, "a1", PersonType.Employee);
            IPersonsService personsService = PersonsWith(employee, visitor, firstEmployee);

            Assert.Same(employee, personsService.GetPersonByNumber(IDSystem, "b2"));
            Assert.Same(visitor, personsService.GetPersonByNumber(IDSystem, "V1"));
            Assert.Null(personsService.GetPersonByNumber(IDSystem, "C3"));
            Assert.Equal(new[] { firstEmployee, employee, visitor }, personsService.GetPersonsBySystem(IDSystem).ToArray());
            Assert.Equal(new[] { firstEmployee, employee }, personsService.GetEmployeesBySystem(IDSystem).ToArray());
            Assert.Equal(new[] { visitor }, personsService.GetVisitorsBySystem(IDSystem).ToArray());
        }

        [Fact]
        public void DuplicatePersonNumberIsDetectedUnlessItIsThePersonsOwn()
        {
            IPersonsService personsService = PersonsWith(NewPerson(1, "Ab1", PersonType.Employee));

            // The optional last argument is a person ID to leave out: 0, or the unknown ID 2,
            // still finds person 1's number, while 1 excludes that person's own number.
            Assert.True(personsService.ExistsPersonNumber(IDSystem, "AB1"));
            Assert.True(personsService.ExistsPersonNumber(IDSystem, "ab1", 0));
            Assert.True(personsService.ExistsPersonNumber(IDSystem, "ab1", 2));
            Assert.False(personsService.ExistsPersonNumber(IDSystem, "ab1", 1));
            Assert.False(personsService.ExistsPersonNumber(IDSystem, "ab2", 0));
        }

        [Fact]
        public void RenumberedPersonIsFoundUnderItsNewNumberAndResorted()
        {
            Person first = NewPerson(1, "A1", PersonType.Employee);
            Person second = NewPerson(2, "B1", PersonType.Employee);
            IPersonsService personsService = PersonsWith(first, second);

            // Changing the number on the object is not enough; UpdatePerson makes the number
            // lookup and the sort follow, so C1 is found, A1 is gone and B1 now comes first.
            first.Number = "C1";
            personsService.UpdatePerson(first);

            Assert.Same(first, personsService.GetPersonByNumber(IDSystem, "c1"));
            Assert.Null(personsService.GetPersonByNumber(IDSystem, "A1"));
            Assert.Equal(new[] { second, first }, personsService.GetPersonsBySystem(IDSystem).ToArray());
        }

        [Fact]
        public void ApproverUserIsTheFirstApproverOfTheSystem()
        {
            IUsersService usersService = UsersWith(NewUser(1, "Supervisor", UserRole.Supervisor));
            // With only a supervisor there is no approver; once two approvers exist, the one added
            // first is returned.
            Assert.Null(usersService.GetApproverUser(IDSystem));

            User approver = NewUser(2, "First", UserRole.Approver);
            usersService.AddDemoUser(approver);
            usersService.AddDemoUser(NewUser(3, "Second", UserRole.Approver));

            Assert.Same(approver, usersService.GetApproverUser(IDSystem));
        }

        [Fact]
        public void CreatedSystemIsFoundByItsNumber()
        {
            ISystemsService systemsService = Get<ISystemsService>();
            // Empty at the start because each test registers new services.
            Assert.Empty(systemsService.GetSystems());
            SystemData system = new SystemData { ID = IDSystem, SystemNumber = "1005" };

            systemsService.CreateSystemExtended(system);

            Assert.Same(system, systemsService.GetSystemInDatabaseBySystemNumber("1005"));
            Assert.True(systemsService.ExistsSystemInDatabaseBySystemNumber("1005"));
            Assert.False(systemsService.ExistsSystemInDatabaseBySystemNumber("1006"));
            Assert.Null(systemsService.GetSystemInDatabaseBySystemNumber("1006"));
        }

        [Fact]
        public void UserPasswordSetIsCheckedAndAWrongOneRefused()
        {
            User user = NewUser(1, "Admin", UserRole.Supervisor);
            UsersWith(user);
            IUsersTransceiver usersTransceiver = Get<IUsersTransceiver>();

            // SetUserPassword receives an already BCrypt-hashed value, while
            // AuthenticateUserPassword takes the plain text and must match it exactly, case
            // included; a user whose password was never set is refused.
            usersTransceiver.SetUserPassword(user, new ProtectedString(BCrypt.Net.BCrypt.HashPassword("Secret1")));

            Assert.True(usersTransceiver.AuthenticateUserPassword(user, new ProtectedString("Secret1")));
            Assert.False(usersTransceiver.AuthenticateUserPassword(user, new ProtectedString("secret1")));
            Assert.False(usersTransceiver.AuthenticateUserPassword(NewUser(2, "Other", UserRole.Supervisor), new ProtectedString("Secret1")));
        }

        [Fact]
        public void ColumnsSavedForAUserAreReadBackAndNoLongerAvailable()
        {
            IColumnsService columnsService = Get<IColumnsService>();
            columnsService.Initialize();
            ColumnsInformation chosenColumn = columnsService.GetDefaultColumnsByCollection(ColumnsSection.VisitorList).Fields[0];
            ColumnsDataModel columns = new ColumnsDataModel(ColumnsSection.VisitorList, new ObservableCollection<ColumnsInformation> { chosenColumn });

            // Saving a one-column set for user 1 makes it that user's columns for the visitor
            // list. The available columns are then the defaults minus the chosen one, which still
            // leaves others.
            columnsService.UpdateColumns(columns, IDSystem, 1);

            Assert.Equal(new[] { chosenColumn }, columnsService.GetColumnsByUser(ColumnsSection.VisitorList, IDSystem, 1).Fields.ToArray());
            ObservableCollection<ColumnsInformation> available = columnsService.GetAvailableColumnsByUser(ColumnsSection.VisitorList, IDSystem, 1).Fields;
            Assert.DoesNotContain(chosenColumn, available);
            Assert.NotEmpty(available);
        }

        [Fact]
        public void SystemCountersGiveConsecutiveIDsAndAreWrittenBack()
        {
            ISystemCountersService systemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>();

            // If this returns n, the next call returns n + 1, and after UpdateSystemCounters the
            // transceiver stores n + 2, the next ID still to hand out.
            int first = systemCountersService.GetNextIDKeyLine(IDSystem);

            Assert.Equal(first + 1, systemCountersService.GetNextIDKeyLine(IDSystem));

            systemCountersService.UpdateSystemCounters();

            Assert.Equal(first + 2, ServiceLocator.Current.GetService<ISystemCountersTransceiver>().GetSystemCountersBySystem(IDSystem).NextIDKeyLine);
        }

        [Fact]
        public void ConfigurationIsReadAndChanged()
        {
            IConfigurationService configurationService = Get<IConfigurationService>();
            Configuration configuration = new Configuration();
            // The service keeps the very object passed in, so a later update replaces it, and both
            // the property and GetConfiguration return the new instance.
            configurationService.UpdateConfiguration(configuration);
            Assert.Same(configuration, configurationService.GetConfiguration());

            Configuration changed = new Configuration();
            configurationService.UpdateConfiguration(changed);

            Assert.Same(changed, configurationService.Configuration);
            Assert.Same(changed, configurationService.GetConfiguration());
        }
        /// <summary>
        /// CLIQGroup is always 7 and CLIQUID equals the key ID, so each key's CLIQ identity is (7,
        /// id).
        /// </summary>
        private static ElectronicKey NewElectronicKey(int id, int idKeyGroup, KeyStatus status, int idKeyHolder)
        {
            return new ElectronicKey { ID = id, IDSystem = IDSystem, IDKeyGroup = idKeyGroup, Status = status, IDKeyHolder = idKeyHolder, CLIQGroup = 7, CLIQUID = id };
        }

        [Fact]
        public void CreatedElectronicKeysAreListedByStateHolderGroupAndCLIQIdentity()
        {
            IElectronicKeysService keysService = Get<IElectronicKeysService>();
            ElectronicKey lost = NewElectronicKey(1, 10, KeyStatus.Lost, 0);
            ElectronicKey handedOut = NewElectronicKey(2, 10, KeyStatus.HandedOut, 5);
            ElectronicKey broken = NewElectronicKey(3, 11, KeyStatus.Broken, 5);
            foreach (ElectronicKey key in new[] { lost, handedOut, broken })
            {
                keysService.CreateElectronicKey(key);
            }

            // Lists keep creation order. Lost and broken keys form the first list; the holder-5
            // list includes the broken key as well as the handed-out one; group 10 holds keys 1
            // and 2; identity (7, 2) is key 2, and group 8 matches nothing.
            Assert.Equal(new[] { lost, broken }, keysService.GetLostBrokenElectronicKeysBySystem(IDSystem).ToArray());
            Assert.Equal(new[] { handedOut, broken }, keysService.GetElectronicKeysInPossessionBySystem(IDSystem, 5).ToArray());
            Assert.Equal(new[] { lost, handedOut }, keysService.GetElectronicKeysByKeyGroup(new KeyGroup { ID = 10, IDSystem = IDSystem }).ToArray());
            Assert.Same(handedOut, keysService.GetElectronicKeyByCLIQOIdentity(IDSystem, 7, 2));
            Assert.Null(keysService.GetElectronicKeyByCLIQOIdentity(IDSystem, 8, 2));
        }

        [Fact]
        public void UpdatedElectronicKeyMovesToItsNewKeyGroupAndDeletedOneIsGone()
        {
            IElectronicKeysService keysService = Get<IElectronicKeysService>();
            ElectronicKey key = NewElectronicKey(1, 10, KeyStatus.InStock, 0);
            keysService.CreateElectronicKey(key);
            KeyGroup oldGroup = new KeyGroup { ID = 10, IDSystem = IDSystem };
            KeyGroup newGroup = new KeyGroup { ID = 11, IDSystem = IDSystem };

            key.IDKeyGroup = 11;
            // UpdateEntity moves the key from group 10's list to group 11's once its IDKeyGroup
            // changes; deleting then removes it from both the group list and the ID lookup.
            keysService.UpdateEntity(key);

            Assert.Empty(keysService.GetElectronicKeysByKeyGroup(oldGroup));
            Assert.Equal(new[] { key }, keysService.GetElectronicKeysByKeyGroup(newGroup).ToArray());

            keysService.DeleteElectronicKey(key);

            Assert.Empty(keysService.GetElectronicKeysByKeyGroup(newGroup));
            Assert.Null(keysService.GetElectronicKeyByID(IDSystem, 1));
        }
        private static Cylinder NewCylinder(int id, int idCylinderGroup, CylinderStatus status)
        {
            // Position and AccessesIndex take the cylinder ID, and both option sets are empty.
            return new Cylinder { ID = id, IDSystem = IDSystem, Position = id, AccessesIndex = id, IDCylinderGroup = idCylinderGroup, Status = status, COptionsA = new CLIQAPICOptions(new byte[0]), COptionsB = new CLIQAPICOptions(new byte[0]) };
        }

        private static int[] IDsOf(ObservableCollection<CylinderListItemAdapter> items)
        {
            // item.ID.ID is the ID of whatever the row shows, so a group row contributes the
            // group's ID and cylinder rows their own.
            return items.Select(item => item.ID.ID).ToArray();
        }

        [Fact]
        public void LockchartCylinderListHidesInactiveCylindersForActiveElementsAndOpensGroups()
        {
            ICylindersService cylindersService = Get<ICylindersService>();
            ICylinderGroupsService cylinderGroupsService = Get<ICylinderGroupsService>();
            cylindersService.DataLoaded = true;
            cylinderGroupsService.DataLoaded = true;
            // Cylinders 1 and 2 are ungrouped, 2 being broken; cylinder 4 sits in group 3, which
            // lists one cylinder.
            cylindersService.CreateCylinder(NewCylinder(1, 0, CylinderStatus.Installed));
            cylindersService.CreateCylinder(NewCylinder(2, 0, CylinderStatus.Broken));
            cylindersService.CreateCylinder(NewCylinder(4, 3, CylinderStatus.Installed));
            cylinderGroupsService.CreateCylinderGroup(new CylinderGroup { ID = 3, IDSystem = IDSystem, Position = 3, CylinderQty = 1 });
            ICylinderListLockchartService lockchartService = Get<ICylinderListLockchartService>();

            // With all elements, the ungrouped cylinders and the closed group give 1, 2, 3; with
            // active elements only, broken cylinder 2 is left out, giving 1, 3.
            Assert.Equal(new[] { 1, 2, 3 }, IDsOf(lockchartService.GetCylinderListBySystem(IDSystem, SelectionKeyCylinderStates.AllElements, true, SelectionStructure.All)));
            ObservableCollection<CylinderListItemAdapter> active = lockchartService.GetCylinderListBySystem(IDSystem, SelectionKeyCylinderStates.ActiveElements, true, SelectionStructure.All);
            Assert.Equal(new[] { 1, 3 }, IDsOf(active));

            CylinderListItemCylinderGroupAdapter group = (CylinderListItemCylinderGroupAdapter)active[1];
            // Wait blocks until the returned task ends. Opening the group inserts cylinder 4 after
            // it, as a grouped item, in the same collection. The plain cylinder list never shows
            // grouped items.
            lockchartService.SetNodeStateCylinderGroup(true, group).Wait();

            Assert.Equal(ListNodeState.Opened, group.NodeState);
            Assert.Equal(new[] { 1, 3, 4 }, IDsOf(active));
            Assert.Equal(CylinderListItemType.CylinderGrouped, active[2].ID.ItemType);
            Assert.DoesNotContain(Get<ICylinderListService>().GetCylinderListBySystem(IDSystem, true, false), item => item.ID.ItemType == CylinderListItemType.CylinderGrouped);
        }

        [Fact]
        public void CylinderListHidingInactiveCylindersHidesThemAfterAReloadAndTakesCylindersCreatedTogether()
        {
            ICylindersService cylindersService = Get<ICylindersService>();
            Get<ICylinderGroupsService>().DataLoaded = true;
            cylindersService.DataLoaded = true;
            cylindersService.CreateCylinder(NewCylinder(1, 0, CylinderStatus.Installed));
            cylindersService.CreateCylinder(NewCylinder(2, 0, CylinderStatus.Broken));
            ICylinderListService cylinderListService = Get<ICylinderListService>();
            // The list is built once before Reset, so the collection read afterwards comes from a
            // rebuild, in which broken cylinder 2 is hidden.
            cylinderListService.GetCylinderListBySystem(IDSystem, false, true);

            cylinderListService.Reset(IDSystem, false);
            ObservableCollection<CylinderListItemAdapter> active = cylinderListService.GetCylinderListBySystem(IDSystem, false, false);
            Assert.Equal(new[] { 1 }, IDsOf(active));

            Cylinder created = NewCylinder(3, 0, CylinderStatus.InStock);
            // The new cylinder is stored first and then handed to the list, which adds it into the
            // collection already returned; an in-stock cylinder is shown, giving 1, 3.
            cylindersService.CreateCylinder(created);
            cylinderListService.CreateMultipleCylinder(new List<Cylinder> { created });
            Assert.Equal(new[] { 1, 3 }, IDsOf(active));
        }
        [Fact]
        public void BrokenLostKeyListOffersTheKeyLinesGroupsHoldingAnotherUsableKey()
        {
            IKeyGroupsService keyGroupsService = Get<IKeyGroupsService>();
            IElectronicKeysService keysService = Get<IElectronicKeysService>();
            keyGroupsService.DataLoaded = true;
            foreach (int id in new[] { 10, 11, 12, 13 })
            {
                keyGroupsService.CreateKeyGroup(new KeyGroup { ID = id, IDSystem = IDSystem, IDKeyLine = id == 13 ? 2 : 1, ElectronicKeyQty = 1 });
            }
            ElectronicKey brokenKey = NewElectronicKey(1, 10, KeyStatus.Broken, 0);
            // Key 1 is the broken one in group 10; group 11 has an in-stock key, group 12 only a
            // lost key, and group 13 an in-stock key on the other line.
            ElectronicKey[] keys = { brokenKey, NewElectronicKey(2, 11, KeyStatus.InStock, 0), NewElectronicKey(3, 12, KeyStatus.Lost, 0), NewElectronicKey(4, 13, KeyStatus.InStock, 0) };
            foreach (ElectronicKey key in keys)
            {
                key.IDKeyLine = key.IDKeyGroup == 13 ? 2 : 1;
                key.ProgrammedMode = CLIQAPIProgrammingMode.Functional;
                keysService.CreateElectronicKey(key);
            }

            ObservableCollection<KeyListItemAdapter> groups = Get<IKeyListBrokenLostService>().GetKeyListForBrokenLostBySystem(IDSystem, brokenKey);

            Assert.Equal(new[] { "KeyGroup11", "ElectronicKey2" }, groups.Select(item => item.ID.ItemType.ToString() + item.ID.ID).ToArray());
        }
        private static KeyLine[] KeyLinesWith(params KeyLine[] keyLines)
        {
            IKeyLinesService keyLinesService = Get<IKeyLinesService>();
            keyLinesService.DataLoaded = true;
            foreach (KeyLine keyLine in keyLines)
            {
                keyLinesService.CreateKeyLine(keyLine);
            }
            return keyLines;
        }

        private static MechanicalKey NewMechanicalKey(int id, int idKeyLine, KeyStatus status, int idKeyHolder)
        {
            MechanicalKey mechanicalKey = new MechanicalKey { ID = id, IDSystem = IDSystem, IDKeyLine = idKeyLine, Status = status, IDKeyHolder = idKeyHolder };
            IMechanicalKeysService mechanicalKeysService = Get<IMechanicalKeysService>();
            // Marked loaded on every call so that the key can be stored right away.
            mechanicalKeysService.DataLoaded = true;
            mechanicalKeysService.CreateMechanicalKey(mechanicalKey);
            return mechanicalKey;
        }

        [Fact]
        public void MechanicalKeySavedUnderAnotherKeyLineStaysListedUnderItsOldOneUntilMoved()
        {
            KeyLine[] keyLines = KeyLinesWith(new KeyLine { ID = 1, IDSystem = IDSystem }, new KeyLine { ID = 2, IDSystem = IDSystem });
            IMechanicalKeysService mechanicalKeysService = Get<IMechanicalKeysService>();
            MechanicalKey mechanicalKey = NewMechanicalKey(5, 1, KeyStatus.InStock, 0);

            mechanicalKey.IDKeyLine = 2;
            mechanicalKeysService.UpdateMechanicalKey(mechanicalKey);

            Assert.False(mechanicalKeysService.WasMechanicalAssignedToKeyLine(IDSystem, 5, 2));
            Assert.Equal(1, mechanicalKeysService.GetPreviousAssignedKeyLine(mechanicalKey));

            mechanicalKeysService.ChangeParentKeyLine(IDSystem, mechanicalKey, 1, 2);

            Assert.True(mechanicalKeysService.WasMechanicalAssignedToKeyLine(IDSystem, 5, 2));
            Assert.Empty(mechanicalKeysService.GetMechanicalKeysByKeyLine(keyLines[0]));
            Assert.Equal(new[] { mechanicalKey }, mechanicalKeysService.GetMechanicalKeysByKeyLine(keyLines[1]).ToArray());
        }

        [Fact]
        public void HandInKeyListShowsOnlyTheKeysToHandInUnderTheirLinesAndGroups()
        {
            KeyLine[] keyLines = KeyLinesWith(new KeyLine { ID = 1, IDSystem = IDSystem, MechanicalKeyQty = 2, KeyGroupQty = 1 }, new KeyLine { ID = 2, IDSystem = IDSystem, MechanicalKeyQty = 1 });
            NewMechanicalKey(1, 1, KeyStatus.HandedOut, 7);
            NewMechanicalKey(2, 1, KeyStatus.InStock, 0);
            NewMechanicalKey(3, 2, KeyStatus.InStock, 0);
            IKeyGroupsService keyGroupsService = Get<IKeyGroupsService>();
            keyGroupsService.DataLoaded = true;
            keyGroupsService.CreateKeyGroup(new KeyGroup { ID = 10, IDSystem = IDSystem, IDKeyLine = 1, ElectronicKeyQty = 1 });
            Get<IElectronicKeysService>().CreateElectronicKey(NewElectronicKey(4, 10, KeyStatus.Lost, 7));
            IKeyListHandInService handInService = Get<IKeyListHandInService>();

            ObservableCollection<KeyListItemAdapter> items = handInService.GetKeyListBySystem(IDSystem, 0, new List<object>());
            Assert.Equal(new[] { 1, 1, 10, 4 }, items.Select(item => item.ID.ID).ToArray());
            Assert.Equal(KeyListItemType.ElectronicKey, items[3].ID.ItemType);

            handInService.CloseNode((KeyListItemKeyLineAdapter)items[0]);
            Assert.Single(items);

            handInService.OpenNode((KeyListItemKeyLineAdapter)items[0]);
            handInService.OpenNode((KeyListItemKeyGroupAdapter)items[2]);
            Assert.Equal(new[] { 1, 1, 10, 4 }, items.Select(item => item.ID.ID).ToArray());
            // Holder 8 has nothing to hand in. The accounter counts the three mechanical keys and
            // the electronic key, giving 4.
            Assert.Empty(handInService.GetKeyListBySystem(IDSystem, 8, new List<object>()));
            Assert.Equal(4, new KeyAccounter().AccountRealKeys(IDSystem));
        }

        [Fact]
        public void OverdueKeyNotificationsAreFoundByKeyAndCountedNewUntilSeen()
        {
            IOverdueKeysNotificationsService notificationsService = Get<IOverdueKeysNotificationsService>();
            notificationsService.DataLoaded = true;
            // Both notices point at key 1 but differ in key type, so a lookup needs both type and
            // ID; only the electronic one is New.
            OverdueKeyNotification electronicKeyNotification = new OverdueKeyNotification(NotificationKeyType.ElectronicKey, 1) { IDSystem = IDSystem, Status = NotificationStatus.New };
            OverdueKeyNotification mechanicalKeyNotification = new OverdueKeyNotification(NotificationKeyType.MechanicalKey, 1) { IDSystem = IDSystem, Status = NotificationStatus.Viewed };
            notificationsService.CreateOverdueKeyNotification(electronicKeyNotification);
            notificationsService.CreateOverdueKeyNotification(mechanicalKeyNotification);

            Assert.Same(mechanicalKeyNotification, notificationsService.GetOverdueKeyNotificationByID(IDSystem, NotificationKeyType.MechanicalKey, 1));
            Assert.Null(notificationsService.GetOverdueKeyNotificationByID(IDSystem, NotificationKeyType.CKey, 1));
            Assert.Equal(1, notificationsService.CountNewNotifications(IDSystem));

            // After all are marked as seen and the mechanical notice is deleted, no new ones
            // remain and one notice is left.
            notificationsService.SetOverdueKeyNotificationsAsSeen(IDSystem);
            notificationsService.DeleteOverdueKeyNotification(mechanicalKeyNotification);

            Assert.Equal(0, notificationsService.CountNewNotifications(IDSystem));
            Assert.Equal(1, notificationsService.CountNotifications(IDSystem));
        }
        [Fact]
        public void KeysToMarkAsLostAreThePersonsKeysInStockOrHandedOut()
        {
            Get<ICKeysService>().DataLoaded = true;
            IElectronicKeysService keysService = Get<IElectronicKeysService>();
            keysService.CreateElectronicKey(NewElectronicKey(1, 10, KeyStatus.HandedOut, 7));
            keysService.CreateElectronicKey(NewElectronicKey(2, 10, KeyStatus.Broken, 7));
            keysService.CreateElectronicKey(NewElectronicKey(3, 10, KeyStatus.Lost, 7));
            keysService.CreateElectronicKey(NewElectronicKey(4, 10, KeyStatus.HandedOut, 8));
            NewMechanicalKey(5, 1, KeyStatus.HandedOut, 7);
            IKeysInPossessionListService possessionService = Get<IKeysInPossessionListService>();

            // Holder 7 has keys 1, 2, 3 and mechanical key 5; key 4 is holder 8's. The possession
            // list drops broken key 2 but keeps lost key 3, and the list to mark as lost also
            // drops key 3, which is already lost.
            Assert.Equal(new[] { 1, 3, 5 }, possessionService.GetKeysInPossessionListBySystem(IDSystem, 7, 0).Select(item => item.ID.ID).ToArray());
            Assert.Equal(new[] { 1, 5 }, possessionService.GetKeysInPossessionToMarkAsLostBySystem(IDSystem, 7, 0).Select(item => item.ID.ID).ToArray());
        }
        [Fact]
        public void StatusChangeEventsAreNumberedAndListedByTheirElement()
        {
            IEventsStatusChangeService eventsService = Get<IEventsStatusChangeService>();
            // CreateEvent returns the stored event with its IDEvent set; the three IDs differ, and
            // listing by element type and ID keeps creation order.
            EventStatusChangeInformation first = eventsService.CreateEvent(new EventStatusChangeInformation(EventElementType.Cylinder, 1) { IDSystem = IDSystem });
            EventStatusChangeInformation other = eventsService.CreateEvent(new EventStatusChangeInformation(EventElementType.Cylinder, 2) { IDSystem = IDSystem });
            EventStatusChangeInformation second = eventsService.CreateEvent(new EventStatusChangeInformation(EventElementType.Cylinder, 1) { IDSystem = IDSystem });

            Assert.Equal(new[] { first, second }, eventsService.GetEventsByElement(IDSystem, EventElementType.Cylinder, 1).ToArray());
            Assert.Equal(new[] { other }, eventsService.GetEventsByElement(IDSystem, EventElementType.Cylinder, 2).ToArray());
            Assert.Empty(eventsService.GetEventsByElement(IDSystem, EventElementType.ElectronicKey, 1));
            Assert.Equal(3, new[] { first.IDEvent, other.IDEvent, second.IDEvent }.Distinct().Count());
        }
        [Fact]
        public void LockchartKeyListOpensTheLineAndGroupOfAScannedKey()
        {
            KeyLinesWith(new KeyLine { ID = 1, IDSystem = IDSystem, MechanicalKeyQty = 1, KeyGroupQty = 1 }, new KeyLine { ID = 2, IDSystem = IDSystem });
            NewMechanicalKey(1, 1, KeyStatus.InStock, 0);
            IKeyGroupsService keyGroupsService = Get<IKeyGroupsService>();
            keyGroupsService.DataLoaded = true;
            keyGroupsService.CreateKeyGroup(new KeyGroup { ID = 10, IDSystem = IDSystem, IDKeyLine = 1, ElectronicKeyQty = 1 });
            ElectronicKey scannedKey = NewElectronicKey(4, 10, KeyStatus.InStock, 0);
            scannedKey.IDKeyLine = 1;
            Get<IElectronicKeysService>().CreateElectronicKey(scannedKey);
            IKeyListLockchartService lockchartService = Get<IKeyListLockchartService>();

            ObservableCollection<KeyListItemAdapter> items = lockchartService.GetKeyListBySystem(IDSystem, SelectionKeyCylinderStates.AllElements, true, SelectionStructure.All);
            // Both lines start closed, so only their two rows show.
            Assert.Equal(new[] { 1, 2 }, items.Select(item => item.ID.ID).ToArray());

            Assert.True(lockchartService.SearchScannedKey(scannedKey));
            Assert.Equal(new[] { KeyListItemType.KeyLine, KeyListItemType.MechanicalKey, KeyListItemType.KeyGroup, KeyListItemType.ElectronicKey, KeyListItemType.KeyLine }, items.Select(item => item.ID.ItemType).ToArray());
            // Key 5 sits in group 11, which was never created, so the search finds nothing and
            // returns false.
            Assert.False(lockchartService.SearchScannedKey(NewElectronicKey(5, 11, KeyStatus.InStock, 0)));
        }

        [Fact]
        public void CylindersOfASystemLeaveOutThoseOfOtherSystems()
        {
            ICylindersService cylindersService = Get<ICylindersService>();
            cylindersService.DataLoaded = true;
            Cylinder own = new Cylinder { ID = 1, IDSystem = IDSystem, AccessesIndex = 1, COptionsA = new CLIQAPICOptions(new byte[8]), COptionsB = new CLIQAPICOptions(new byte[8]) };
            cylindersService.CreateCylinder(own);
            // This cylinder belongs to system 2 and must not appear in system 1's list.
            cylindersService.CreateCylinder(new Cylinder { ID = 2, IDSystem = 2, AccessesIndex = 2, COptionsA = new CLIQAPICOptions(new byte[8]), COptionsB = new CLIQAPICOptions(new byte[8]) });

            Assert.Equal(new[] { own }, cylindersService.GetCylindersBySystem(IDSystem).ToArray());
        }

        [Fact]
        public void CKeyInStockIsInThePossessionOfNoEmployeeWithoutUser()
        {
            ICKeysService cKeysService = Get<ICKeysService>();
            cKeysService.DataLoaded = true;
            // An in-stock C-Key with no holder set; holder 1's possession list stays empty with
            // all three key stores loaded.
            cKeysService.CreateCKey(new CKey { ID = 9, IDSystem = IDSystem, Status = CKeyStatus.InStock });
            Get<IElectronicKeysService>().DataLoaded = true;
            Get<IMechanicalKeysService>().DataLoaded = true;

            Assert.Empty(Get<IKeysInPossessionListService>().GetKeysInPossessionListBySystem(IDSystem, 1, 0));
        }
    }
}
