/*
 * Exercises the data model layer: validators and their localized error texts, list row adapters
 * over cylinders, keys and their groups, sortable list item IDs, log business identities and
 * message text, person naming and sorted insertion, firmware and schedule copies, and the backup
 * reminder byte encoding. Every test relies on the constructor having registered managers and
 * services through AppController and activated the default language. Expected messages are then
 * looked up through Text from the same language manager the validators read, so no localized
 * literal is hard-coded. The ServiceLocator collection keeps these tests from running alongside
 * others that replace the shared registrations.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ElvoTor.AppFlow;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.Notifications;
using ElvoTor.DataModel.SubModel;
using ElvoTor.DataModel.SubModel.Configuration;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Logs.Generators.CustomIdentity;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Cylinders;
using ElvoTor.Managers.Logs.LogBusinessMessages.Keys;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Lists;
using ElvoTor.Types.Notifications;
using ElvoTor.Types.UI;
using ElvoTor.Utils.Configuration;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Persons;
using Xunit;

namespace ElvoTor.Tests
{
    /// <summary>
    /// xUnit runs classes in the same collection one at a time, which is needed because
    /// ServiceLocator.Current is process-wide state that each constructor here registers again.
    /// </summary>
    [Collection("ServiceLocator")]
    public class DataModelTests
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so this setup runs before each test and
        /// replaces the registered managers each time.
        /// </summary>
        public DataModelTests()
        {
            AppController appController = new AppController();
            // The language manager fetched below, and the managers the validators and adapters
            // resolve, come from these two registrations.
            appController.RegisterManagers();
            appController.RegisterServices();

            ILanguageManager languageManager = ServiceLocator.Current.GetService<ILanguageManager>();
            // Languages have to be loaded before a default can be activated; both Text and the
            // validators then read the strings of that active language.
            languageManager.LoadAvailableLanguages();
            languageManager.ActivateDefaultLanguage();
            // The validators keep the first language manager they find; these tests register a new one.
            typeof(ValidatorBase).GetField("_languageManager", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>
        /// Resolves a key through the currently registered language manager, so each expected
        /// message is the very string the validator produced in the active language.
        /// </summary>
        private static string Text(string key)
        {
            return ServiceLocator.Current.GetService<ILanguageManager>()[key];
        }

        [Fact]
        public void RequiredAndTooLongTextsAreRejectedWithTheirMessages()
        {
            // Each Validate call returns a result whose Validated flag and ValidationErrorMessage
            // are both checked in these tests.
            CylinderGroupValidator validator = new CylinderGroupValidator();

            Assert.True(validator.ValidateName("Entrance").Validated);

            // A name of only spaces counts as missing and gets the required-field message, not a
            // length or format message.
            var blank = validator.ValidateName("   ");
            Assert.False(blank.Validated);
            Assert.Equal(Text("VALIDATION_FIELD_REQUIRED"), blank.ValidationErrorMessage);

            // 1000 characters is taken to exceed the limit; the expected message is the TOO_LONG
            // template formatted with DataModelSizes.CylinderGroups.Name as its argument.
            var tooLong = validator.ValidateName(new string('x', 1000));
            Assert.False(tooLong.Validated);
            Assert.Equal(string.Format(Text("VALIDATION_FIELD_TOO_LONG"), ElvoTor.DataModel.Sizes.DataModelSizes.CylinderGroups.Name), tooLong.ValidationErrorMessage);
        }

        [Fact]
        public void KeyLineNameIsRequiredOnlyWhenCreatedByHand()
        {
            KeyLineValidator validator = new KeyLineValidator();

            // A manually created key line needs a name, while an imported one may have none. The
            // length limit still applies to imports, as the third check shows.
            Assert.False(validator.ValidateName("", ElvoTor.Types.Keys.KeyCreationMode.Manually).Validated);
            Assert.True(validator.ValidateName("", ElvoTor.Types.Keys.KeyCreationMode.Imported).Validated);
            Assert.False(validator.ValidateName(new string('x', 1000), ElvoTor.Types.Keys.KeyCreationMode.Imported).Validated);
        }

        [Fact]
        public void EmailAndPhoneMustBeWellFormedButMayBeEmpty()
        {
            CompanyDataValidator validator = new CompanyDataValidator();

            // An empty email passes, so the field is optional; only a non-empty value has to be a
            // well-formed address.
            Assert.True(validator.ValidateEmail("").Validated);
            Assert.True(validator.ValidateEmail("office@example.com").Validated);
            Assert.Equal(Text("VALIDATION_EMAIL_NOT_VALID"), validator.ValidateEmail("office.example.com").ValidationErrorMessage);

            // Digits, a leading plus, spaces, parentheses, hyphens and slashes are all accepted in
            // a phone number, while letters make it fail with the phone message.
            Assert.True(validator.ValidatePhone("+34 (91) 555-12/34").Validated);
            Assert.Equal(Text("VALIDATION_PHONE_NOT_VALID"), validator.ValidatePhone("555-CALL").ValidationErrorMessage);
        }

        [Fact]
        public void ValidationsIgnorerLetsEveryRulePass()
        {
            // ValidationsIgnorer is disposable: while its using block is open every rule passes,
            // even a blank required name or a malformed email.
            using (new ValidationsIgnorer())
            {
                Assert.True(new CylinderGroupValidator().ValidateName("").Validated);
                Assert.True(new CompanyDataValidator().ValidateEmail("not an address").Validated);
            }

            // After the block disposes the ignorer, normal validation applies again and the blank
            // name fails.
            Assert.False(new CylinderGroupValidator().ValidateName("").Validated);
        }

        [Fact]
        public void ControllerPortMustBeANumberFrom1To65535()
        {
            ControllerValidator validator = new ControllerValidator();
            // 8443 lies in the accepted range and is used as the valid baseline before the bad
            // values are tried.
            Controller controller = new Controller() { Name = "Controller", Port = "8443" };

            Assert.True(validator.ValidateCard(controller).Validated);

            // 0 and 65536 sit one step outside 1..65535, and "https" is not a number; each of them
            // gets the same port message.
            foreach (string port in new[] { "0", "65536", "https" })
            {
                controller.Port = port;
                Assert.Equal(Text("VALIDATION_PORT_NOT_VALID"), validator.ValidateCard(controller).ValidationErrorMessage);
            }
        }

        [Fact]
        public void PersonCardsNeedANumberWhenAskedAndALastName()
        {
            // The person starts with a last name but no Number.
            Person employee = new Person() { LastName = "Smith", Email = "smith@example.com" };

            // In Edit mode with false as the last argument the missing Number is not checked and
            // the card passes. In Create mode with true it fails.
            Assert.True(new EmployeeValidator().ValidateCard(employee, InformationCardMode.Edit, false).Validated);
            Assert.False(new EmployeeValidator().ValidateCard(employee, InformationCardMode.Create, true).Validated);

            employee.Number = "E-1";
            // With a Number now set but the last name cleared, Create mode fails on the last name,
            // while View mode still passes the same card.
            employee.LastName = "";
            Assert.False(new EmployeeValidator().ValidateCard(employee, InformationCardMode.Create, true).Validated);
            Assert.True(new EmployeeValidator().ValidateCard(employee, InformationCardMode.View, true).Validated);
        }

        [Fact]
        public void VisitMustNotEndBeforeItStarts()
        {
            // The visit starts at 09:00 on 2 May; only the out time changes between the two
            // checks.
            Person visitor = new Person() { Number = "V-1", LastName = "Jones", VisitorInDateTime = new DateTime(2024, 5, 2, 9, 0, 0) };
            VisitorValidator validator = new VisitorValidator();

            visitor.VisitorOutDateTime = new DateTime(2024, 5, 2, 17, 0, 0);
            Assert.True(validator.ValidateCard(visitor, InformationCardMode.Create, true).Validated);

            // 17:00 on 1 May falls before the 09:00 start on the next day, so the card fails with
            // the out-before-in message.
            visitor.VisitorOutDateTime = new DateTime(2024, 5, 1, 17, 0, 0);
            Assert.Equal(Text("VALIDATION_VISITOR_OUT_BEFORE_IN"), validator.ValidateCard(visitor, InformationCardMode.Create, true).ValidationErrorMessage);
        }

        [Fact]
        public void ListItemIDsOrderByTypeThenByID()
        {
            // IDs with the same type and number compare as 0.
            Assert.Equal(0, new KeyListItemID(KeyListItemType.KeyGroup, 4).CompareTo(new KeyListItemID(KeyListItemType.KeyGroup, 4)));
            // A KeyGroup with number 9 sorts before an ElectronicKey with number 1, so the item
            // type decides before the number does.
            Assert.True(new KeyListItemID(KeyListItemType.KeyGroup, 9).CompareTo(new KeyListItemID(KeyListItemType.ElectronicKey, 1)) < 0);
            Assert.True(new KeyListItemID(KeyListItemType.ElectronicKey, 2).CompareTo(new KeyListItemID(KeyListItemType.ElectronicKey, 1)) > 0);
            // A Cylinder sorts before a CylinderGroup, and any ID compares greater than null,
            // returning exactly 1.
            Assert.True(new CylinderListItemID(CylinderListItemType.Cylinder, 7).CompareTo(new CylinderListItemID(CylinderListItemType.CylinderGroup, 1)) < 0);
            Assert.Equal(1, new CylinderListItemID(CylinderListItemType.Cylinder, 7).CompareTo(null));

            // OverdueKeyItemID compares by value: the same key type and number are equal, and the
            // same number under another key type is not.
            Assert.Equal(new OverdueKeyItemID(NotificationKeyType.CKey, 3), new OverdueKeyItemID(NotificationKeyType.CKey, 3));
            Assert.NotEqual(new OverdueKeyItemID(NotificationKeyType.CKey, 3), new OverdueKeyItemID(NotificationKeyType.ElectronicKey, 3));
        }

        [Fact]
        public void CylinderListRowsReadTheirElements()
        {
            Cylinder cylinder = new Cylinder() { ID = 5, IDSystem = 2, Name = "Door", Type = CylinderType.EM, Position = 3 };
            CylinderListItemCylinderAdapter row = new CylinderListItemCylinderAdapter(cylinder);
            // The grouped adapter is a subclass of the cylinder adapter; the assertions show that
            // only the item type of its ID differs.
            CylinderListItemCylinderAdapter grouped = new CylinderListItemCylinderGroupedAdapter(cylinder);

            // CylinderType.EM maps to CylinderListItemTypeType.EM, and Position is read straight
            // from the cylinder.
            Assert.Equal(CylinderListItemTypeType.EM, row.Type);
            Assert.Equal(3, row.Position);
            Assert.Equal(CylinderListItemType.Cylinder, row.ID.ItemType);
            Assert.Equal(CylinderListItemType.CylinderGrouped, grouped.ID.ItemType);

            // Setting Name on the row writes through to the wrapped Cylinder instance.
            row.Name = "Back door";
            Assert.Equal("Back door", cylinder.Name);

            // A group with the default CylinderQty of 0 gets NodeState None (nothing to expand),
            // while one with 4 cylinders starts Closed and has type G.
            CylinderListItemCylinderGroupAdapter emptyGroup = new CylinderListItemCylinderGroupAdapter(new CylinderGroup() { ID = 1 });
            CylinderListItemCylinderGroupAdapter fullGroup = new CylinderListItemCylinderGroupAdapter(new CylinderGroup() { ID = 2, CylinderQty = 4 });
            Assert.Equal(CylinderListItemTypeType.G, fullGroup.Type);
            Assert.Equal(ListNodeState.None, emptyGroup.NodeState);
            Assert.Equal(ListNodeState.Closed, fullGroup.NodeState);
        }

        [Fact]
        public void ElectronicKeyRowShowsRevalidationOnlyForRevalidableKeys()
        {
            DateTime end = new DateTime(2025, 1, 31);
            // EndRevalidation is set, but Revalidable is false, so the row is expected to hide it.
            ElectronicKey key = new ElectronicKey() { ID = 8, Name = "Key 8", EndRevalidation = end, Revalidable = false };
            KeyListItemElectronicKeyAdapter row = new KeyListItemElectronicKeyAdapter(key);

            Assert.Equal(KeyListItemType.ElectronicKey, row.ID.ItemType);
            Assert.Null(row.RevalidationTo);

            // The adapter reads Revalidable from the wrapped key on every access, so flipping the
            // flag after building the row changes RevalidationTo without a new adapter.
            key.Revalidable = true;
            Assert.Equal(end, row.RevalidationTo);
        }

        [Fact]
        public void KeyLineAndKeyGroupRowsOpenOnlyOntoChildren()
        {
            // The same rule holds for key lines (KeyGroupQty) and key groups (ElectronicKeyQty): a
            // zero count gives None and a positive count gives Closed.
            KeyListItemKeyLineAdapter emptyLine = new KeyListItemKeyLineAdapter(new KeyLine() { ID = 1 });
            KeyListItemKeyLineAdapter lineWithGroups = new KeyListItemKeyLineAdapter(new KeyLine() { ID = 2, KeyGroupQty = 1 });
            KeyListItemKeyGroupAdapter emptyGroup = new KeyListItemKeyGroupAdapter(new KeyGroup() { ID = 1 });
            KeyListItemKeyGroupAdapter groupWithKeys = new KeyListItemKeyGroupAdapter(new KeyGroup() { ID = 2, ElectronicKeyQty = 3 });

            Assert.Equal(new[] { ListNodeState.None, ListNodeState.Closed, ListNodeState.None, ListNodeState.Closed }, new[] { emptyLine.NodeState, lineWithGroups.NodeState, emptyGroup.NodeState, groupWithKeys.NodeState });
            Assert.Equal(KeyListItemType.KeyLine, lineWithGroups.ID.ItemType);
            Assert.Equal(KeyListItemType.KeyGroup, groupWithKeys.ID.ItemType);
        }

        [Fact]
        public void CLIQIdentityIsOneSecurityLevelLinePerSideWithTheLogsFunctionCode()
        {
            // A key identity takes two numbers, while a cylinder identity takes four.
            LogBusinessCLIQEntityIDInformation key = new LogBusinessCLIQEntityIDInformation("7", "SYS1", LogBusinessEntityFCode.NormalKey, 12, 345);
            LogBusinessCLIQEntityIDInformation cylinder = new LogBusinessCLIQEntityIDInformation("7", "SYS1", LogBusinessEntityFCode.Cylinder, 1, 2, 3, 4);

            Assert.Equal("Security Level: 7.SYS1.NormalKey.12.345" + Environment.NewLine, key.ToString());
            // The cylinder's numbers 1, 2, 3, 4 give two lines that pair 1 with 3 and 2 with 4.
            // Each line is "Security Level: " followed by the dot-joined parts and a newline.
            Assert.Equal("Security Level: 7.SYS1.Cylinder.1.3" + Environment.NewLine + "Security Level: 7.SYS1.Cylinder.2.4" + Environment.NewLine, cylinder.ToString());

            // FCode converts CLIQ API function codes to log codes: NormalLock becomes Cylinder,
            // Level3CKey becomes CKey, and CSoftware has no log counterpart, so it becomes
            // Unknown.
            Assert.Equal(LogBusinessEntityFCode.Cylinder, FCode.FromCLIQAPIFCode(CLIQAPIFCode.NormalLock).ToLogBusiness());
            Assert.Equal(LogBusinessEntityFCode.CKey, FCode.FromCLIQAPIFCode(CLIQAPIFCode.Level3CKey).ToLogBusiness());
            Assert.Equal(LogBusinessEntityFCode.Unknown, FCode.FromCLIQAPIFCode(CLIQAPIFCode.CSoftware).ToLogBusiness());
        }

        [Fact]
        public void BusinessMessageTextNamesActionUserAndTheIdentitiesSet()
        {
            // No action is passed to this constructor; Action reads SetAsLost because the message
            // type fixes it.
            var message = new LogBusinessSetCylinderAsLostMessage(new LogBusinessUserInformation(3, "admin"), "SYS1", "MarkAsLost",
                LogBusinessEntityType.Cylinder, new LogBusinessMechanicalEntityIDInformation("SYS1", "Door", "D-1"));
            string text = message.ToString();

            Assert.Equal(LogBusinessAction.SetAsLost, message.Action);
            // The text is a run of "Name:Value" fields, each with a leading space and trailing
            // comma. It starts with action, entity type, system number and method name, followed
            // by the user and the identity fields.
            Assert.StartsWith(" Action:SetAsLost,  EntityType:Cylinder,  SystemNumber:SYS1,  MethodName:MarkAsLost, ", text);
            Assert.Contains(" UserID:3,  UserName:admin, ", text);
            Assert.Contains(" SystemNumber:SYS1,  Name:Door,  Marking:D-1, ", text);
            // No custom identity was given, so that field is left out of the text entirely.
            Assert.DoesNotContain("CustomEntityIDInformation", text);

            // Here the action is passed in explicitly, while the entity type still comes from the
            // message type. The identity's "Security Level" line ends the text.
            var update = new LogBusinessUpdateElectronicKeyMessage(new LogBusinessUserInformation(3, "admin"),
                new LogBusinessBRISANIAEntityIDInformation("7", "SYS1", LogBusinessEntityFCode.DynamicKey, 1, 2), "DST", LogBusinessAction.UpdateDST);
            Assert.Equal(LogBusinessEntityType.ElectronicKey, update.EntityType);
            Assert.EndsWith("Security Level: 7.SYS1.DynamicKey.1.2" + Environment.NewLine, update.ToString());
        }

        [Fact]
        public void PersonIdentitiesJoinNumberAndCompleteName()
        {
            Person person = new Person() { Number = "17", Title = "Dr.", FirstName = "Ana", LastName = "Ruiz" };

            // The complete name joins title, first name and last name with single spaces.
            Assert.Equal("Dr. Ana Ruiz", new PersonUtils().GetPersonCompleteName(person));
            Assert.Equal("Person Number: 17, Person Name: Dr. Ana Ruiz", new EmployeeCustomIDGenerator().GenerateCustomIdentity(person));

            person.Number = "";
            // With an empty Number both the number and its ", " separator vanish, which leaves
            // "Person Number: Person Name:" run together.
            Assert.Equal("Person Number: Person Name: Dr. Ana Ruiz", new EmployeeCustomIDGenerator().GenerateCustomIdentity(person));
            // The system identity is "Installation: " followed by the system number.
            Assert.Equal("Installation: SYS1", new SystemCustomIDGenerator().GenerateCustomIdentity(new SystemData() { SystemNumber = "SYS1" }));
        }

        [Fact]
        public void PersonsKeepTheirPlaceInTheListSortedByNumber()
        {
            Person a = new Person() { Number = "A1" };
            Person c = new Person() { Number = "c3" };
            // The list holds A1 then c3, already in order.
            List<Person> sorted = new List<Person>() { a, c };
            PersonUtils utils = new PersonUtils();

            // "b2" belongs between A1 and c3, giving index 1.
            Assert.Equal(1, utils.FindNewPersonIndexInToSortedList(sorted, new Person() { Number = "b2" }));
            // "D4" goes after "c3", so the comparison is not by character code, where 'D' precedes
            // 'c'; -1 means the person belongs at the end.
            Assert.Equal(-1, utils.FindNewPersonIndexInToSortedList(sorted, new Person() { Number = "D4" }));

            // Renamed in place: the result pairs its current index 0 with -1, meaning it now
            // belongs at the end.
            a.Number = "Z9";
            Assert.Equal((0, -1), utils.FindReallocationPersonIndexInToSortedList(sorted, a));
            c.Number = "B0";
            // c is at index 1 and, as "B0", now sorts before Z9, so it moves to index 0.
            Assert.Equal((1, 0), utils.FindReallocationPersonIndexInToSortedList(sorted, c));
        }

        [Fact]
        public void FirmwareVersionsAreEqualOnlyWhenAllThreePartsAre()
        {
            // Compare checks major, middle and minor parts; each later check changes exactly one
            // of them.
            FirmwareVersion version = new FirmwareVersion(10, 2, 31);

            Assert.True(FirmwareVersion.Compare(version, version.CloneEntity()));
            Assert.False(FirmwareVersion.Compare(version, new FirmwareVersion(10, 2, 30)));
            Assert.False(FirmwareVersion.Compare(version, new FirmwareVersion(10, 3, 31)));
            Assert.False(FirmwareVersion.Compare(version, new FirmwareVersion(9, 2, 31)));
        }

        [Fact]
        public void SchedulesCopyDeeplyAndKnowWhenTheyHoldAnything()
        {
            // A fresh schedule has no enabled day, so HasInformation is false.
            KeyStandardSchedule schedule = new KeyStandardSchedule();
            Assert.False(schedule.HasInformation());

            schedule.Friday.Enabled = true;
            // Year 1, January 1 is only a carrier for the time of day.
            schedule.Friday.FromTime = new DateTime(1, 1, 1, 8, 0, 0);
            // The clone is deep: moving the copy's Friday to 09:00 leaves the original at 8.
            KeyStandardSchedule copy = schedule.CloneEntity();
            copy.Friday.FromTime = new DateTime(1, 1, 1, 9, 0, 0);

            Assert.True(copy.HasInformation());
            Assert.Equal(8, schedule.Friday.FromTime.Value.Hour);

            KeyAdvancedScheduleSlot slot = new KeyAdvancedScheduleSlot() { FromDayOfWeek = ElvoTor.Types.Schedules.ScheduleDayOfWeek.Monday, ToDayOfWeek = ElvoTor.Types.Schedules.ScheduleDayOfWeek.Friday };
            KeyAdvancedScheduleSlot slotCopy = slot.CloneEntity();
            Assert.True(KeyAdvancedScheduleSlot.Compare(slot, slotCopy));
            // Compare covers the day range of a slot, so changing only ToDayOfWeek makes the slots
            // differ.
            slotCopy.ToDayOfWeek = ElvoTor.Types.Schedules.ScheduleDayOfWeek.Sunday;
            Assert.False(KeyAdvancedScheduleSlot.Compare(slot, slotCopy));
        }

        [Fact]
        public void BackupReminderWeekSurvivesTheBackupEncoding()
        {
            ConfigurationBackupReminderWeek week = new ConfigurationBackupReminderWeek();
            // Tuesday is enabled with a time, Sunday has a time but stays disabled, and Monday is
            // left untouched.
            week.Tuesday.FromTime = new DateTime(2024, 3, 5, 18, 30, 15);
            week.Tuesday.Enabled = true;
            week.Sunday.FromTime = new DateTime(2024, 3, 10, 7, 0, 0);

            BackupReminderUtils utils = new BackupReminderUtils();
            // Round trip through the byte form, which is how the reminder week is stored.
            ConfigurationBackupReminderWeek restored = utils.BytesToConfigurationBackupReminderWeek(utils.ConfigurationBackupReminderWeekToBytes(week));

            Assert.True(restored.Tuesday.Enabled);
            // Only the time of day is checked; the dates given on input are not expected back.
            Assert.Equal(new TimeSpan(18, 30, 15), restored.Tuesday.FromTime.Value.TimeOfDay);
            // A disabled day keeps its time through the encoding.
            Assert.False(restored.Sunday.Enabled);
            Assert.Equal(new TimeSpan(7, 0, 0), restored.Sunday.FromTime.Value.TimeOfDay);
            Assert.False(restored.Monday.Enabled);
            // An untouched day comes back disabled and with a null FromTime.
            Assert.Null(restored.Monday.FromTime);
        }
    }
}
