/*
 * Exercises the demo-mode data layer end to end. xUnit builds a new instance for each test, so the
 * constructor registers managers, demo managers and demo transceivers in the shared service
 * locator before every test. Each test then either resolves a transceiver interface from the
 * locator or creates a database transceiver class directly. The tests pin down when a caller's ID
 * is kept and when a new one is assigned. They also check that reads of persons, key lines and
 * jobs come back empty, and that raw rows, user-right trees and schedules survive a round trip
 * through their parsers. The class belongs to the ServiceLocator collection, so xUnit never runs
 * it at the same time as the other classes that replace the global locator.
 */
using System;
using System.Data;
using ElvoTor.AppFlow;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Events;
using ElvoTor.DataModel.Lists.AuditTrailList;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.DatabaseTransceivers;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Events;
using ElvoTor.Types.Notifications;
using ElvoTor.Types.Schedules;
using ElvoTor.Types.User;
using ElvoTor.Types.UserRights;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;
using ElvoTor.ViewModels.Views.Users;
using Xunit;

namespace ElvoTor.Tests
{
    [Collection("ServiceLocator")]
    public class TransceiverTests
    {
        /// <summary>
        /// Runs before every test. Later tests in this class rely on these registrations and do not
        /// register again, except the configuration test, which adds services on top.
        /// </summary>
        public TransceiverTests()
        {
            AppController appController = new AppController();
            appController.RegisterManagers();
            appController.RegisterDemoModeManagers();
            appController.RegisterDemoModeTransceivers();
        }

        [Fact]
        public void DemoKeyAuditTrailGivesIDsAndIsFoundByKey()
        {
            // Resolved through the locator, so this is whatever the demo registration bound to the
            // interface.
            IAuditTrailKeysTransceiver auditTrail = ServiceLocator.Current.GetService<IAuditTrailKeysTransceiver>();

            // An item that arrives with an ID keeps it (5). An item without one is expected to get
            // the next ID, 6. The third item is for key 11 and must not show up in the lookup for
            // key 10.
            KeyAuditTrailItem kept = auditTrail.CreateAuditTrailItem(new KeyAuditTrailItem() { IDSystem = 1, ID = 5, IDElectronicKey = 10 });
            KeyAuditTrailItem given = auditTrail.CreateAuditTrailItem(new KeyAuditTrailItem() { IDSystem = 1, IDElectronicKey = 10 });
            auditTrail.CreateAuditTrailItem(new KeyAuditTrailItem() { IDSystem = 1, IDElectronicKey = 11 });

            Assert.Equal(5, kept.ID);
            Assert.Equal(6, given.ID);
            // Looking up system 1 and key 10 must return only the two items for that key, in the
            // order they were created.
            Assert.Equal(new[] { kept, given }, auditTrail.GetAuditTrailByKey(1, 10));
        }

        [Fact]
        public void DemoUserAuthenticatesOnlyWithItsPassword()
        {
            IUsersTransceiver users = ServiceLocator.Current.GetService<IUsersTransceiver>();
            User user = new User() { IDSystem = 1, ID = 1 };

            // The value stored is already a BCrypt hash. Authentication must therefore check the
            // plain text against the hash, not compare it with stored text.
            users.SetUserPassword(user, new ProtectedString(BCrypt.Net.BCrypt.HashPassword("secret")));

            Assert.True(users.AuthenticateUserPassword(user, new ProtectedString("secret")));
            // A password that differs only in the case of one letter is refused. A user with no
            // stored password (ID 2) is refused even when the text is right.
            Assert.False(users.AuthenticateUserPassword(user, new ProtectedString("Secret")));
            Assert.False(users.AuthenticateUserPassword(new User() { IDSystem = 1, ID = 2 }, new ProtectedString("secret")));
        }

        [Fact]
        public void DemoDatabaseKeepsCallerIDsAndGivesNotificationsNewOnes()
        {
            // PersonsTransceiver is created directly instead of resolved from the locator. Still,
            // the caller's ID 7 must survive, while the notification below must get a fresh,
            // nonzero ID.
            Person person = new PersonsTransceiver().CreatePerson(new Person() { IDSystem = 1, ID = 7 });
            RevalidatedKeyNotification notification = ServiceLocator.Current.GetService<IRevalidatedKeysNotificationsTransceiver>().CreateRevalidatedKeyNotification(new RevalidatedKeyNotification() { IDSystem = 1, IDKey = 3 });

            Assert.Equal(7, person.ID);
            Assert.NotEqual(0, notification.ID);
            // The reads come back empty and the possession check is false, so these create calls
            // do not make rows visible to later queries.
            Assert.Empty(new PersonsTransceiver().GetPersonsBySystem(1));
            Assert.False(new ElectronicKeysTransceiver().HasElectronicKeysInPossessionByPerson(7, 1));
        }

        [Fact]
        public void KeyLinesMechanicalKeysAndJobsAreSavedThroughTheDemoDatabase()
        {
            // Each object keeps the ID the caller gave it (4, 9 and 2). UpdateJob on the returned
            // job must complete without throwing.
            KeyLine keyLine = new KeyLinesTransceiver().CreateKeyLine(new KeyLine() { IDSystem = 1, ID = 4, Name = "Line" });
            MechanicalKey mechanicalKey = new MechanicalKeysTransceiver().CreateMechanicalKey(new MechanicalKey() { IDSystem = 1, ID = 9, IDKeyLine = 4 });
            Job job = new JobsTransceiver().CreateJob(new Job() { IDSystem = 1, ID = 2 });
            new JobsTransceiver().UpdateJob(job);

            Assert.Equal(new[] { 4, 9, 2 }, new[] { keyLine.ID, mechanicalKey.ID, job.ID });
            // As with persons, nothing written here is listed back by the system-wide reads.
            Assert.Empty(new KeyLinesTransceiver().GetKeyLinesBySystem(1));
            Assert.Empty(new JobsTransceiver().GetCylinderJobsBySystem(1));
            Assert.False(new MechanicalKeysTransceiver().HasMechanicalKeysInPossessionByPerson(7, 1));
        }

        [Fact]
        public void DemoEventsShareOneIDCounterAndAreFoundByElement()
        {
            IEventsTransceiver events = ServiceLocator.Current.GetService<IEventsTransceiver>();

            // Status and access events share one counter. The preset ID 10 is kept, and the next
            // two events, of different kinds, get 11 and 12 instead of each kind starting its own
            // sequence.
            EventStatusChangeInformation preset = events.CreateStatusChangeEvent(new EventStatusChangeInformation(EventElementType.Cylinder, 3) { IDEvent = 10 });
            EventAccessChangeInformation access = events.CreateAccessChangeEvent(new EventAccessChangeInformation(EventElementType.Cylinder, 3));
            EventStatusChangeInformation status = events.CreateStatusChangeEvent(new EventStatusChangeInformation(EventElementType.ElectronicKey, 3));

            Assert.Equal(new[] { 10, 11, 12 }, new[] { preset.IDEvent, access.IDEvent, status.IDEvent });
            // Lookups filter by event kind, element type and element ID. The access event on
            // cylinder 3 is absent from the status list, and the electronic key with the same
            // number 3 has no access events.
            Assert.Equal(new[] { preset }, events.GetStatusChangeEventsByElement(1, EventElementType.Cylinder, 3));
            Assert.Equal(new[] { access }, events.GetAccessChangeEventsByElement(1, EventElementType.Cylinder, 3));
            Assert.Empty(events.GetAccessChangeEventsByElement(1, EventElementType.ElectronicKey, 3));
        }

        [Fact]
        public void OverdueKeyNotificationTakesTheIDTheDatabaseGives()
        {
            // Unlike persons, a caller-set IDNotification of 2 is not kept. The key ID 4 passed to
            // the constructor ends up in notification.ID.IDKey.
            OverdueKeyNotification notification = ServiceLocator.Current.GetService<IOverdueKeysNotificationsTransceiver>().CreateOverdueKeyNotification(new OverdueKeyNotification(NotificationKeyType.MechanicalKey, 4) { IDSystem = 1, IDNotification = 2 });

            Assert.NotEqual(2, notification.IDNotification);
            Assert.Equal(4, notification.ID.IDKey);
            Assert.Empty(ServiceLocator.Current.GetService<IOverdueKeysNotificationsTransceiver>().GetOverdueKeysNotificationsBySystem(1));
        }

        [Fact]
        public void DemoConfigurationIsTheDefaultUntilLoadedAndKeepsTheDemoAACode()
        {
            // Services are registered on top of the demo setup from the constructor. Since no
            // configuration has been loaded, both getters must report the default AA code, 3.
            new AppController().RegisterServices();
            IConfigurationService configurationService = ServiceLocator.Current.GetService<IConfigurationService>();

            byte aaCode = (byte)configurationService.GetConfigurationAACode().Value;

            Assert.Equal(3, aaCode);
            Assert.Equal(3, (byte)configurationService.GetConfiguration().AACode.Value);
        }

        [Fact]
        public void CLIQSecretsAreSavedAndAMissingOneReadsAsNone()
        {
            ICLIQAPITransceiver cliqapiTransceiver = ServiceLocator.Current.GetService<ICLIQAPITransceiver>();

            // Secrets are written for system 1. Reading a group with a different index (2), a
            // crypto key that was never written (4) or a random modifier that was never written
            // must give null, not throw.
            cliqapiTransceiver.CreateGroup(1, CLIQAPIFCode.Level3CKey, 1, new ProtectedBytes(new byte[] { 1 }), null);
            cliqapiTransceiver.CreateCryptoKey(1, 2, 3, new ProtectedBytes(new byte[] { 4 }));

            Assert.Null(cliqapiTransceiver.GetGroup(1, CLIQAPIFCode.Level3CKey, 2));
            Assert.Null(cliqapiTransceiver.GetCryptoKey(1, 2, 4));
            Assert.Null(cliqapiTransceiver.GetRandomModifier(1, 4));
        }

        [Fact]
        public void PersonSaveFailureIsReportedAsDatabaseError()
        {
            // Passing null makes the save fail inside the transceiver. The failure is wrapped in a
            // DatabaseManagerBaseException with a fixed message, and the original
            // NullReferenceException is kept as InnerException.
            DatabaseManagerBaseException exception = Assert.Throws<DatabaseManagerBaseException>(() => new PersonsTransceiver().UpdatePerson(null));

            Assert.Equal("The persons cannot be saved.", exception.Message);
            Assert.IsType<NullReferenceException>(exception.InnerException);
        }

        [Fact]
        public void PersonRowIsReadWithItsEmptyDates()
        {
            DataTable table = new DataTable();
            // Every public field of PersonFieldIndexer becomes a column of the same name, so the
            // table has exactly the columns the indexer knows about. Only some cells are filled
            // below, and the rest hold DBNull.
            foreach (System.Reflection.FieldInfo column in typeof(PersonFieldIndexer).GetFields())
            {
                table.Columns.Add(column.Name, typeof(object));
            }
            DataRow row = table.Rows.Add();
            row["IDSystem"] = 1;
            row["ID"] = 7;
            row["FirstName"] = "Ann";
            row["CreationDateTime"] = new DateTime(2020, 5, 1);
            row["Photo"] = new byte[] { 1, 2 };
            DatabaseRows rows = new DatabaseRows(table);
            PersonFieldIndexer indexer = new PersonFieldIndexer();

            // Field indexes are built from the rows' column layout before Read maps the row to a
            // Person.
            indexer.GenerateFieldIndexes(rows);
            Person person = indexer.Read(rows);

            // An unset DBNull date comes back as null (VisitorInDateTime), while the set creation
            // date is carried over. The photo bytes land in the nested Photo.Photo.
            Assert.Equal(new object[] { 1, 7, "Ann", new DateTime(2020, 5, 1), null }, new object[] { person.IDSystem, person.ID, person.FirstName, person.CreationDateTime, person.VisitorInDateTime });
            Assert.Equal(new byte[] { 1, 2 }, person.Photo.Photo);
        }

        [Fact]
        public void UserRightsTreeIsStoredAndRebuilt()
        {
            // Builds a two-level tree: a job-list right with one send-jobs child. Two flags are
            // then changed after construction, so the round trip must carry the changed values and
            // not the constructor defaults.
            UserRightItems rights = new UserRightItems(1, UserRole.Supervisor);
            UserRightItem jobs = rights.Items.AddUserRight(new UserRightItem(UserRightItemType.JobList, UserRightItemMode.Boolean, "Jobs", "Job list", true, true, true, true, true, true));
            UserRightItem send = jobs.AddUserRight(new UserRightBooleanItem(UserRightItemType.SendJobsToCKey, "Send", "Send jobs", true, false, true, true, true, false));
            jobs.HideNoChecked = false;
            send.ViewChecked = false;

            UserRightItems restored = new UserRightItems();
            // RawToData takes the user ID and role separately and fills the passed object by ref.
            // The rebuilt tree therefore belongs to user 2, although the source was built for user
            // 1.
            UserRightsParser.RawToData(UserRightsParser.DataToRaw(rights), 2, UserRole.Supervisor, ref restored);

            UserRightItem restoredJobs = Assert.Single(restored.Items);
            UserRightItem restoredSend = Assert.Single(restoredJobs.Items);
            Assert.Equal(2, restored.IDUser);
            Assert.Equal(new object[] { UserRightItemType.JobList, "Jobs", false, false }, new object[] { restoredJobs.ItemType, restoredJobs.Name, restoredJobs.HideNoChecked, restoredJobs.ViewChecked });
            // The child must come back as UserRightBooleanItem, so the raw form keeps each item's
            // subtype as well as its type and flags.
            Assert.IsType<UserRightBooleanItem>(restoredSend);
            Assert.Equal(new object[] { UserRightItemType.SendJobsToCKey, false, false, false }, new object[] { restoredSend.ItemType, restoredSend.HideNoVisible, restoredSend.HideNoChecked, restoredSend.ViewChecked });
        }

        [Fact]
        public void SchedulesAreStoredAndRebuilt()
        {
            KeyStandardSchedule standard = new KeyStandardSchedule();
            standard.Tuesday.Enabled = true;
            standard.Tuesday.FromTime = new DateTime(2000, 1, 1, 8, 0, 0);
            KeyAdvancedSchedule advanced = new KeyAdvancedSchedule();
            advanced.Slots.Add(new KeyAdvancedScheduleSlot() { FromDayOfWeek = ScheduleDayOfWeek.Friday, FromTime = new DateTime(2000, 1, 1, 18, 0, 0), ToDayOfWeek = ScheduleDayOfWeek.Monday });

            // Each schedule goes to raw form and back under the same mode. RawToData picks the
            // concrete type from the mode, hence the casts.
            KeyStandardSchedule restoredStandard = (KeyStandardSchedule)ScheduleDataParser.RawToData(KeyScheduleMode.Standard, ScheduleDataParser.DataToRaw(KeyScheduleMode.Standard, standard));
            KeyAdvancedSchedule restoredAdvanced = (KeyAdvancedSchedule)ScheduleDataParser.RawToData(KeyScheduleMode.Advanced, ScheduleDataParser.DataToRaw(KeyScheduleMode.Advanced, advanced));

            // Only the fields that were set come back as set. The unset ToTime reads back null and
            // the untouched Monday stays disabled. The advanced slot keeps its Friday start and
            // Monday end even though it wraps past the end of the week.
            Assert.Equal(new object[] { true, new DateTime(2000, 1, 1, 8, 0, 0), null, false }, new object[] { restoredStandard.Tuesday.Enabled, restoredStandard.Tuesday.FromTime, restoredStandard.Tuesday.ToTime, restoredStandard.Monday.Enabled });
            KeyAdvancedScheduleSlot slot = Assert.Single(restoredAdvanced.Slots);
            Assert.Equal(new object[] { ScheduleDayOfWeek.Friday, new DateTime(2000, 1, 1, 18, 0, 0), ScheduleDayOfWeek.Monday, null }, new object[] { slot.FromDayOfWeek, slot.FromTime, slot.ToDayOfWeek, slot.ToTime });
        }
    }
}
