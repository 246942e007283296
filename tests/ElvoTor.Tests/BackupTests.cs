/*
 * Round-trips full and system backups of the demo mode through temporary files and checks what the
 * importers and restore actions make of them. Each test builds an MBContext, either by hand
 * through Backup or from the database through GetFullBackupContent. It writes the context with
 * WriteFullBackupContent, which takes a password, or with WriteSystemBackupContent. It then reads
 * the file back through FMBImporter, SMBImporter, MBContext's restore methods or IBackupActions.
 * Every service comes from ServiceLocator.Current, which the class fixture fills once. Tests that
 * start on the demo data or replace the dialog manager change that shared registration, so the
 * class runs in the ServiceLocator collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ElvoTor.Actions.Interfaces;
using ElvoTor.AppFlow;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.AuditTrails;
using ElvoTor.FileFormats.Backup;
using ElvoTor.FileFormats.Backup.DataParts;
using ElvoTor.FileFormats.Backup.DataParts.Sections;
using ElvoTor.FileFormats.Backup.Types;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Managers.Translations;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;
using ElvoTor.Types.MigrateImportRestore;
using ElvoTor.Types.Others;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;
using Xunit;

namespace ElvoTor.Tests
{
    /// <summary>
    /// The backup sections keep the services they resolve in static fields, so the tests share
    /// one demo mode registration, its systems loaded as after the demo data.
    /// </summary>
    public class BackupDemoMode
    {
        /// <summary>
        /// xUnit creates this fixture once for BackupTests and hands the same instance to every
        /// test, so these registrations are made once rather than before each test. Tests that need
        /// the demo data on top of them start it themselves.
        /// </summary>
        public BackupDemoMode()
        {
            AppController appController = new AppController();
            appController.RegisterManagers();
            appController.RegisterDemoModeManagers();
            appController.RegisterDemoModeTransceivers();
            appController.RegisterServices();
            appController.RegisterActions();
            DemoModeTests.ForgetResolvedServices();
            // Set after all registrations and after ForgetResolvedServices, so it lands on the
            // systems service that ServiceLocator.Current now returns.
            ServiceLocator.Current.GetService<ISystemsService>().DataLoaded = true;
        }
    }

    /// <summary>
    /// The ServiceLocator collection keeps this class from running in parallel with the other test
    /// classes that re-register services on the shared ServiceLocator.Current.
    /// </summary>
    [Collection("ServiceLocator")]
    public class BackupTests : IClassFixture<BackupDemoMode>
    {

        /// <summary>
        /// Resolves from whatever ServiceLocator.Current holds at the moment of the call, so a test
        /// that re-registers a service gets the new one on its next Get.
        /// </summary>
        private static T Get<T>()
        {
            return ServiceLocator.Current.GetService<T>();
        }

        /// <summary>
        /// A backup of one system (and for a full backup the configuration), customer "ACME", with one person.
        /// </summary>
        private static MBContext Backup(ManagerBackupType type, string systemNumber)
        {
            // Only a full backup carries the configuration section. GetData is called with the
            // context itself, so a system backup leaves that section as constructed.
            MBContext context = new MBContext() { BackupType = type };
            if (type == ManagerBackupType.Full)
                context.Data.Configuration.GetData(context);
            // The system number goes both on the section and on its SystemData, so the two agree
            // in the written file.
            MBSectionSystem system = new MBSectionSystem() { SystemNumber = systemNumber };
            system.SystemData.SystemNumber = systemNumber;
            system.SystemData.CustomerName = "ACME";
            MBSectionPerson person = new MBSectionPerson();
            // The creation time has whole seconds, and
            // FullBackup_WrittenAndLoadedAsDemoData_RestoresItsSystem compares it exactly after
            // the round trip.
            person.GetData(context, new Person() { ID = 3, FirstName = "Ada", LastName = "Lovelace", CreationDateTime = new DateTime(2024, 3, 5, 14, 7, 9) });
            system.Persons.Persons.Add(person);
            context.Data.Systems.Systems.Add(system);
            return context;
        }

        private static string WriteFullBackup(MBContext context, string password)
        {
            // A fresh GUID name in the temp folder keeps repeated runs and tests from writing over
            // each other's files.
            string fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".fmb");
            using (FileStream stream = File.Create(fileName))
            {
                // The using block closes the stream before the name is returned, so the file can
                // be opened again for reading. The password is wrapped in ProtectedString, the
                // same form the readers take.
                context.WriteFullBackupContent(stream, new ProtectedString(password));
            }
            return fileName;
        }

        private static string WriteSystemBackup(MBContext context)
        {
            string fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".smb");
            using (FileStream stream = File.Create(fileName))
            {
                // A system backup is written without any password, unlike the full backup above.
                context.WriteSystemBackupContent(stream);
            }
            return fileName;
        }

        /// <summary>
        /// Message dialogs need WPF: this one keeps the texts shown and gives Closed for each, as a
        /// dialog closed without a button does.
        /// </summary>
        private class ClosedMessageDialogs : IMessageDialogManager
        {
            /// <summary>
            /// Holds every text shown, in call order; tests read Texts.Last() for the message of
            /// the step that failed. ShowReadOnlyMode adds null and ShowException adds the
            /// exception's message.
            /// </summary>
            public readonly List<string> Texts = new List<string>();

            private MessageDialogButtonType Closed(string text)
            {
                Texts.Add(text);
                // Every method returns Closed, so any flow that asks a question takes the path for
                // a dialog dismissed without an answer.
                return MessageDialogButtonType.Closed;
            }

            public MessageDialogButtonType ShowInformation(string text) => Closed(text);
            public MessageDialogButtonType ShowInformation(string text, HiddenShortcut hiddenShortcut) => Closed(text);
            public MessageDialogButtonType ShowInformation_Cancel_OK(string text) => Closed(text);
            public MessageDialogButtonType ShowInformation_Cancel_Retry(string text) => Closed(text);
            public MessageDialogButtonType ShowInformation_No_Yes(string text) => Closed(text);
            public MessageDialogButtonType ShowInformation_Select(string text) => Closed(text);
            public MessageDialogButtonType ShowInformation_Cancel_Select(string text) => Closed(text);
            public MessageDialogButtonType ShowQuestion_No_Yes(string text) => Closed(text);
            public MessageDialogButtonType ShowQuestion_Cancel_OK(string text) => Closed(text);
            public MessageDialogButtonType ShowQuestion_No_Cancel_Yes(string text) => Closed(text);
            public MessageDialogButtonType ShowWarning(string text) => Closed(text);
            public MessageDialogButtonType ShowError(string text) => Closed(text);
            public MessageDialogButtonType ShowException(Exception exception) => Closed(exception.Message);
            public MessageDialogButtonType ShowDemo(string text) => Closed(text);
            public MessageDialogButtonType ShowReadOnlyMode() => Closed(null);
            public void Dispose() { }
        }

        [Fact]
        public void SystemBackupRestoredAsANewSystem_IsRefusedForAnotherSystemAndForOneThatExists()
        {
            // The demo system is kept so the second restore can reuse its system number.
            SystemData demo = DemoModeTests.StartOnTheDemoData();
            ClosedMessageDialogs dialogs = new ClosedMessageDialogs();
            // The old manager is unregistered first and the recorder then registered in its place,
            // so the restore shows its messages through the recorder instead of the fixture's
            // manager.
            ServiceLocator.Current.UnregisterService<IMessageDialogManager>();
            ServiceLocator.Current.RegisterService<IMessageDialogManager>(dialogs);
            ILanguageManager language = Get<ILanguageManager>();

            // What the menu's restore runs once its file is chosen.
            Assert.False(Get<IBackupActions>().RestoreSystemBackup(WriteSystemBackup(Backup(ManagerBackupType.System, "654321")), true, false, BackupImportMode.First).CompletedOK);
            // A backup of system 654321, which isn't the demo's, is refused, and its last message
            // is the support advice text.
            Assert.Equal(language[TDefaultValues.SUPPORTADVICE_2], dialogs.Texts.Last());

            // With the demo system's own number, the restore is refused with the text for a system
            // number the database already holds.
            Assert.False(Get<IBackupActions>().RestoreSystemBackup(WriteSystemBackup(Backup(ManagerBackupType.System, demo.SystemNumber)), true, false, BackupImportMode.First).CompletedOK);
            Assert.Equal(language[TDefaultValues.SYSTEMNUMEXISTSDATABASE], dialogs.Texts.Last());
        }

        [Fact]
        public void FullBackup_WrittenAndLoadedAsDemoData_RestoresItsSystem()
        {
            // Because the type is Full, the Backup helper also fills the configuration section.
            string fileName = WriteFullBackup(Backup(ManagerBackupType.Full, "654321"), "secret");

            // The file is recognised as a full backup before any password is given.
            Assert.True(new FMBImporter().IsFullBackupFile(fileName));

            Assert.Equal(MBImportResult.OK, new FMBImporter().LoadDemoData(fileName, new ProtectedString("secret")));

            // The restored system is looked up by the number 1005. It must carry the backup's
            // customer name and its single person, whose creation time matches to the second.
            SystemData restored = Get<ISystemsService>().GetSystems().Single(s => s.SystemNumber == "1005");
            Assert.Equal("ACME", restored.CustomerName);
            Person person = Get<IPersonsService>().GetPersonsBySystem(restored.ID).Single();
            Assert.Equal("Lovelace", person.LastName);
            Assert.Equal(new DateTime(2024, 3, 5, 14, 7, 9), person.CreationDateTime);
            // The backup holds no controller: the system's is the blank one of the demo mode.
            Assert.Equal(restored.ID, Get<IControllersService>().GetControllerBySystem(restored.ID).IDSystem);
        }

        [Fact]
        public void FullBackup_LoadedAsDemoData_KeepsThePlannedSwitchAuditTrailJobsSetting()
        {
            SystemData demo = DemoModeTests.StartOnTheDemoData();
            // The demo data must hold exactly one cylinder named Office, or Single throws.
            Cylinder office = Get<ICylindersService>().GetCylindersBySystem(demo.ID).Single(c => c.Name == "Office");
            // What the cylinder's audit trail switch plans once its dialog is answered.
            Get<IJobActions>().CreateCylinderJob(office, JobType.AuditTrail, JobReason.SwitchAuditTrail, 0, LockchartAccessSide.A, new JobExtraDataSwitchAuditTrail(true).Serialize());
            MBContext backup = new MBContext() { BackupType = ManagerBackupType.Full };
            // GetFullBackupContent fills the backup from the database as it stands, including the
            // job just planned.
            backup.GetFullBackupContent();
            string fileName = WriteFullBackup(backup, "secret");

            // Demo mode is started again between writing the file and loading it.
            DemoModeTests.StartDemoMode();
            Assert.Equal(MBImportResult.OK, new FMBImporter().LoadDemoData(fileName, new ProtectedString("secret")));

            // The job is looked up under the demo system's ID, so the load must keep that system's
            // ID.
            Job job = Get<ICylinderJobsService>().GetCylinderJobsBySystem(demo.ID).Single(j => j.Reason == JobReason.SwitchAuditTrail);
            JobExtraDataSwitchAuditTrail setting = new JobExtraDataSwitchAuditTrail();
            // The switch setting travels as serialized ExtraData; deserializing it shows the
            // enabled flag came through the write and the load.
            setting.Deserialize(job.ExtraData);
            Assert.True(setting.EnableAuditTrail);
        }

        [Fact]
        public void SystemBackup_ReadBack_RestoresItsSystemUnderANewID()
        {
            MBContext backup = Backup(ManagerBackupType.System, "765432");
            // ID 99 and a person counter of 4 are set so the restore can be seen to replace the
            // first and keep the second.
            backup.Data.Systems.Systems[0].SystemData.ID = 99;
            backup.Data.Systems.Systems[0].SystemCounters.NextIDPerson = 4;
            string fileName = WriteSystemBackup(backup);

            // Restoring takes two steps in this order. GetRestoreSystemBackupContent parses the
            // stream into the context. RestoreSystemBackupData then writes it to the database and
            // leaves the system's new ID in NewSystemID.
            MBContext restore = new MBContext() { BackupType = ManagerBackupType.System };
            using (FileStream stream = File.OpenRead(fileName))
            {
                restore.GetRestoreSystemBackupContent(stream);
            }
            restore.RestoreSystemBackupData();

            // The system is found by its number because it got a new ID.
            SystemData restored = Get<ISystemsService>().GetSystemInDatabaseBySystemNumber("765432");
            Assert.NotEqual(99, restored.ID);
            Assert.Equal(restore.NewSystemID, restored.ID);
            Assert.Equal("ACME", restored.CustomerName);
            Assert.Equal(4, Get<ISystemCountersTransceiver>().GetSystemCountersBySystem(restored.ID).NextIDPerson);
        }

        [Fact]
        public void FullBackup_WithAWrongPassword_IsRefusedAsDamaged()
        {
            string fileName = WriteFullBackup(Backup(ManagerBackupType.Full, "654321"), "secret");

            // The header check passes without the password, so a wrong password only shows when
            // the content is read.
            Assert.True(new FMBImporter().IsFullBackupFile(fileName));
            using (FileStream stream = File.OpenRead(fileName))
            {
                // Reading with the wrong password throws InvalidDataException, the same exception
                // as a system backup gets from this reader below.
                Assert.Throws<InvalidDataException>(() => new MBContext().GetRestoreFullBackupContent(stream, new ProtectedString("wrong")));
            }
            // LoadDemoData doesn't pass the exception on; it reports UnknownError.
            Assert.Equal(MBImportResult.UnknownError, new FMBImporter().LoadDemoData(fileName, new ProtectedString("wrong")));
        }

        [Fact]
        public void SystemBackup_HeaderNamesItsSystem_AndOtherFilesAreNoBackups()
        {
            string fileName = WriteSystemBackup(Backup(ManagerBackupType.System, "654321"));
            // A plain text file with the system backup extension is a file that looks like a
            // backup only by its name.
            string textFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".smb");
            File.WriteAllText(textFile, "not a backup");

            // The system number is read from the header without restoring anything.
            Assert.Equal("654321", new SMBImporter().ParseSystemNumberFromFile(fileName));
            Assert.True(new SMBImporter().IsSystemBackupFile(fileName));
            Assert.False(new FMBImporter().IsFullBackupFile(fileName));
            using (FileStream stream = File.OpenRead(fileName))
            {
                // A system backup fed to the full-backup reader throws InvalidDataException.
                Assert.Throws<InvalidDataException>(() => new MBContext().GetRestoreFullBackupContent(stream, new ProtectedString("secret")));
            }
            // For a file that isn't a backup, the number parse gives null rather than throwing.
            Assert.Null(new SMBImporter().ParseSystemNumberFromFile(textFile));
            Assert.False(new SMBImporter().IsSystemBackupFile(textFile));
            Assert.False(new FMBImporter().IsFullBackupFile(textFile));
        }

        [Fact]
        public void BackupFile_OfANewerFormatVersion_IsRefused()
        {
            string fileName = WriteSystemBackup(Backup(ManagerBackupType.System, "654321"));
            byte[] content = File.ReadAllBytes(fileName);
            // The byte right after the signature holds the format version. Raising it one past
            // MBContext.FileVersion makes the file one of a newer format.
            content[MBContext.FileSignature.Length] = MBContext.FileVersion + 1;
            File.WriteAllBytes(fileName, content);

            // Both the header parse and the type check turn the newer version down quietly, with
            // null and false.
            Assert.Null(new SMBImporter().ParseSystemNumberFromFile(fileName));
            Assert.False(new SMBImporter().IsSystemBackupFile(fileName));
            using (FileStream stream = File.OpenRead(fileName))
            {
                // The restore read throws NotSupportedException here, unlike the
                // InvalidDataException of a damaged or foreign file.
                Assert.Throws<NotSupportedException>(() => new MBContext().GetRestoreSystemBackupContent(stream));
            }
        }
    }
}
