/*
 * Tests the importers of SGUFI files (ELS, ELN and A2B migration) and of XML files, the adapters
 * that save what they parse into the services, the XML exporter, and full backups taken around an
 * import. SGUFI files are written byte by byte by the helpers below; XML files are written as
 * text. Adapters get a context holding the parse result and the target system ID, and report
 * rejected elements in its issues unless a test expects a throw. Steps the program runs in WPF
 * progress views are invoked through reflection.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using ElvoTor.Actions.Interfaces;
using ElvoTor.AppFlow;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CustomExceptions.KeyGroups;
using ElvoTor.CustomExceptions.RemotePDs;
using ElvoTor.FileFormats.A2B;
using ElvoTor.FileFormats.Backup;
using ElvoTor.FileFormats.Backup.DataParts;
using ElvoTor.FileFormats.Backup.Types;
using ElvoTor.FileFormats.A2B.Adapters;
using ElvoTor.FileFormats.ELS;
using ElvoTor.FileFormats.ELS.Adapters;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.XML;
using ElvoTor.FileFormats.XML.Adapters;
using ElvoTor.FileFormats.XML.AdapterUtils;
using ElvoTor.FileFormats.XML.DataModel;
using ElvoTor.FileFormats.XML.Types;
using ElvoTor.DataModel;
using ElvoTor.Types.RemotePDs;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.EncryptedFirmwares;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;
using Xunit;

namespace ElvoTor.Tests
{
    /// <summary>
    /// Shares the collection with DemoModeTests, so the two classes don't run in parallel over the
    /// static ServiceLocator.
    /// </summary>
    [Collection("ServiceLocator")]
    public class ImportTests
    {
        /// <summary>
        /// The system ID the adapters and services are given. No system is created for it in the
        /// tests that use it.
        /// </summary>
        private const int IDSystem = 1;

        /// <summary>
        /// Each test registers the demo mode anew, so its in-memory transceivers start without
        /// earlier tests' imports.
        /// </summary>
        public ImportTests()
        {
            AppController appController = new AppController();
            appController.RegisterManagers();
            appController.RegisterDemoModeManagers();
            appController.RegisterDemoModeTransceivers();
            appController.RegisterServices();
            appController.RegisterActions();
        }

        #region SGUFI files

        /// <summary>
        /// Writes an SGUFI file: the signature, then each section as its type, version, count and records.
        /// </summary>
        private static string WriteSGUFIFile(string extension, params Action<BinaryWriter>[] sections)
        {
            // The extension decides how the ELS importer treats the file: .ELN comes back as an
            // extension import whatever mode is passed.
            string fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + extension);
            using (BinaryWriter writer = new BinaryWriter(File.Create(fileName)))
            {
                // The signature is written as raw bytes with no length prefix, unlike the record
                // texts.
                writer.Write(Encoding.UTF8.GetBytes("SGUFI"));
                foreach (Action<BinaryWriter> section in sections)
                {
                    section(writer);
                }
            }
            return fileName;
        }

        private static Action<BinaryWriter> Section(SGUFISectionType type, int major, int minor, int count, Action<BinaryWriter> records)
        {
            return writer =>
            {
                // Four 32-bit integers head each section. The records action must write exactly
                // count records, since the importer reads that many.
                writer.Write((int)type);
                writer.Write(major);
                writer.Write(minor);
                writer.Write(count);
                records(writer);
            };
        }

        private static void Text(BinaryWriter writer, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            // The length is a 32-bit byte count, not the 7-bit encoded prefix of
            // BinaryWriter.Write(string). For example, Door is written as 4 followed by its 4
            // bytes.
            writer.Write(bytes.Length);
            writer.Write(bytes);
        }

        private static Action<BinaryWriter> Systems(params string[] systemNumbers)
        {
            // One text per system number, in a version 1.0 system section; the A2B test passes
            // two.
            return Section(SGUFISectionType.System, 1, 0, systemNumbers.Length, w => { foreach (string number in systemNumbers) Text(w, number); });
        }

        private static void EncryptedFirmware(BinaryWriter writer, int pid, short type, int major, int minor, int build, int size)
        {
            writer.Write(pid);
            writer.Write(type);
            writer.Write(major);
            writer.Write(minor);
            writer.Write(build);
            writer.Write(size);
            // Writes size zero bytes of payload after the header fields, so a size of 0 gives a
            // firmware with no content.
            writer.Write(new byte[size]);
        }

        /// <summary>
        /// A cylinders section of version 1.0 holding the cylinder "Door" (PID 7, marking D-1), with no electronic product.
        /// </summary>
        private static Action<BinaryWriter> CylinderDoor()
        {
            return Section(SGUFISectionType.Cylinders, 1, 0, 1, w =>
            {
                // The first integer, 7, is the PID by which the ELN update later finds the
                // cylinder, as external ID "7".
                w.Write(7);
                w.Write(3);
                // Ten texts follow; the third is the marking D-1, read back as CylMark.
                foreach (string text in new[] { "Door", "", "D-1", "", "", "", "", "", "30", "30" })
                {
                    Text(w, text);
                }
                w.Write(1);
                w.Write((short)1);
                w.Write((short)1);
                // Of the four integers 10 to 13, the ELN update test expects 10 and 12 as the
                // cylinder's BRISANIA groups on sides A and B.
                w.Write(10);
                w.Write(11);
                w.Write(12);
                w.Write(13);
                w.Write((short)1);
                w.Write((short)1);
                w.Write((short)0);
            });
        }

        #endregion

        [Fact]
        public void ImportELS_ReportsFirmwaresOfUnknownTypeAndSavesNoEmptyFirmware()
        {
            string fileName = WriteSGUFIFile(".ELS", Systems("123456"),
                Section(SGUFISectionType.EncryptedFirmwares, 1, 0, 2, w =>
                {
                    // The first firmware, PID 1, has 3 bytes of content; the second, PID 2, has
                    // none.
                    EncryptedFirmware(w, 1, 99, 1, 0, 0, 3);
                    EncryptedFirmware(w, 2, 65, 2, 5, 7, 0);
                }));

            SGUFIImportContext context = new ELSImporter().ParseFile(fileName, SGUFIImportMode.FirstImport);
            Assert.Equal("123456", context.Data.System.SystemNr);
            Assert.Equal(SGUFIImportMode.FirstImport, context.ImportMode);

            new SGUFIELSEncryptedFirmwaresAdapter(new SGUFIAdapterContext(context, IDSystem, CLIQAPIAACompany.Generic, null)).Save();

            // The one issue names PID 1, and the empty second firmware leaves no key firmware in
            // the service.
            Assert.Equal("1", context.Issues.Issues.Single().ElementIdentity);
            Assert.Null(ServiceLocator.Current.GetService<IEncryptedFirmwaresService>().GetEncryptedFirmwareByType(IDSystem, EncryptedFirmwareType.Key));
        }

        [Fact]
        public void ParseELS_TakesExtensionsFromTheFileAndRefusesDamagedOrNewerFiles()
        {
            ELSImporter importer = new ELSImporter();
            // An .ELN file parsed with FirstImport gives an extension import: the extension wins
            // over the mode argument.
            Assert.Equal(SGUFIImportMode.Extension, importer.ParseFile(WriteSGUFIFile(".ELN", Systems("123456")), SGUFIImportMode.FirstImport).ImportMode);

            string damaged = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ELS");
            File.WriteAllText(damaged, "not an SGUFI file");
            // A file without the SGUFI signature gives null from both parse methods instead of an
            // exception.
            Assert.Null(importer.ParseFile(damaged, SGUFIImportMode.FirstImport));
            Assert.Null(importer.ParseSystemNumberFromFile(damaged));

            // A cylinders section of version 1.21, even with no records, makes the whole parse
            // return null.
            Assert.Null(importer.ParseFile(WriteSGUFIFile(".ELS", Systems("123456"), Section(SGUFISectionType.Cylinders, 1, 21, 0, w => { })), SGUFIImportMode.FirstImport));
        }

        [Fact]
        public void ParseELS_ReadsOlderCylinderSectionsUpToTheirOwnFields()
        {
            string fileName = WriteSGUFIFile(".ELS", Systems("123456"), CylinderDoor());

            SGUFIImportContext context = new ELSImporter().ParseFile(fileName, SGUFIImportMode.FirstImport);

            Assert.Equal("D-1", context.Data.Cylinders.Single().CylMark);
            Assert.Equal(0, context.Data.Cylinders.Single().PIDFirmwareA);
        }

        [Fact]
        public void MigrateA2B_SavesScheduleTemplatesOfTheSelectedSystemAndReportsHandOutsOfUnknownPersons()
        {
            string fileName = WriteSGUFIFile(".A2B", Systems("111111", "222222"), Section(SGUFISectionType.HandOuts, 1, 1, 1, w =>
            {
                // The hand-out record's first integer, 5, is the identity its issue reports.
                w.Write(5);
                w.Write(77);
                w.Write((short)1);
                w.Write(9);
                w.Write(DateTime.Now.ToBinary());
                w.Write(DateTime.Now.ToBinary());
            }), Section(SGUFISectionType.ExtSchedules, 1, 0, 1, w =>
            {
                // The schedule's first integer, 4, ends up in the template's name. Seven day
                // records follow, and only the second has its flag set.
                w.Write(4);
                for (int day = 0; day < 7; day++)
                {
                    w.Write(day == 1);
                    w.Write((short)570);
                    w.Write((short)1020);
                }
            }));
            A2BImporter importer = new A2BImporter();

            // Listing the systems reads the file before any system is chosen.
            Assert.Equal(new[] { "111111", "222222" }, importer.GetListOfSystemsInMigratonFile(fileName).Select(s => s.SystemNumber));
            importer.MKSToMigrate = "333333";
            // A chosen system number that isn't in the file makes the parse return null.
            Assert.Null(importer.ParseFile(fileName));

            importer.MKSToMigrate = "222222";
            SGUFIImportContext context = importer.ParseFile(fileName);
            Assert.Equal("222222", context.Data.System.SystemNr);

            SGUFIAdapterContext adapterContext = new SGUFIAdapterContext(context, IDSystem, CLIQAPIAACompany.Generic, null);
            new SGUFIA2BScheduleTemplatesAdapter(adapterContext).Save();
            new SGUFIA2BHandOutsAdapter(adapterContext).Save();

            // One template is counted on the adapter context and stored under the localized name
            // followed by 4.
            Assert.Equal(1, adapterContext.ImportedScheduleTemplates);
            Assert.Equal(ServiceLocator.Current.GetService<ILanguageManager>()["SGUFIAdapter_ScheduleTemplate_Name"] + " 4", ServiceLocator.Current.GetService<IScheduleTemplatesService>().GetScheduleTemplatesBySystem(IDSystem).Single().Name);

            // The hand-out is reported as an invalid element, with identity 5.
            Assert.Equal(FileFormatsImportIssueReason.InvalidElement, context.Issues.Issues.Single().Reason);
            Assert.Equal("5", context.Issues.Issues.Single().ElementIdentity);
        }

        #region XML files

        private static string WriteXMLFile(params string[] remotePDIDs)
        {
            string fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            // The key cutting uses the ID CylinderSystemCode, while the key group refers to KC1,
            // which the file doesn't hold. Each given ID adds one remote PD of type WALL_PD.
            File.WriteAllText(fileName,
                "<lockingSystem exportVersion=\"2\"><mksInfo><mksName>654321</mksName></mksInfo>" +
                "<keyCuttings><keyCutting id=\"CylinderSystemCode\"><name>C</name></keyCutting></keyCuttings>" +
                "<keyGroups><keyGroup id=\"KG1\"><name>Group 1</name><deviceType>NK</deviceType><gr>65535</gr><cutting ref=\"KC1\"/></keyGroup></keyGroups>" +
                "<remotePds>" + string.Concat(remotePDIDs.Select(id => "<remotePd id=\"" + id + "\"><name>PD</name><deviceType>WALL_PD</deviceType></remotePd>")) + "</remotePds>" +
                "</lockingSystem>");
            return fileName;
        }

        #endregion

        [Fact]
        public void ImportXML_SkipsCylinderCuttingsAndReportsRemotePDsOfUnknownType()
        {
            XMLImportContext context = new XMLImporter().ParseFile(WriteXMLFile("40_1_1"), XMLImportMode.FirstImport);
            Assert.Equal("654321", context.MKS);
            XMLAdapterContext adapterContext = new XMLAdapterContext(context, IDSystem, CLIQAPIAACompany.Generic);

            new XMLKeyCuttingsAdapter(adapterContext).Save();
            new XMLRemotePDsAdapter(adapterContext).Save();

            // The CylinderSystemCode cutting gives no key line.
            Assert.Empty(adapterContext.DataLookups.ImportedKeyLines);
            Assert.Equal(FileFormatsImportIssueElementType.RemotePD, context.Issues.Issues.Single().ElementType);
            // The remote PD with ID 40_1_1 is reported as an issue of type RemotePD, yet the
            // highest remote PD ID used still moves to 1.
            Assert.Equal(1, adapterContext.MaxIDRemotePDUsed);
        }

        [Fact]
        public void ImportXML_StopsOnUnknownCuttingsAndOnMoreRemotePDsThanLicensed()
        {
            // A file that doesn't exist gives null.
            Assert.Null(new XMLImporter().ParseFile(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml"), XMLImportMode.FirstImport));

            XMLAdapterContext unknownCutting = new XMLAdapterContext(new XMLImporter().ParseFile(WriteXMLFile(), XMLImportMode.FirstImport), IDSystem, CLIQAPIAACompany.Generic);
            new XMLKeyCuttingsAdapter(unknownCutting).Save();
            // The key groups adapter throws when a group's cutting ref isn't among the imported
            // key lines.
            Assert.Throws<KeyGroupsImportingInvalidDataException>(() => new XMLKeyGroupsAdapter(unknownCutting).Save());

            XMLAdapterContext tooMany = new XMLAdapterContext(new XMLImporter().ParseFile(WriteXMLFile("38_1_1", "38_1_2", "38_1_3", "38_1_4"), XMLImportMode.FirstImport), IDSystem, CLIQAPIAACompany.Generic);
            // Four remote PDs are more than this system may hold, so the adapter throws instead of
            // reporting issues.
            Assert.Throws<RemotePDsImportingMaximumPerSystemReachedException>(() => new XMLRemotePDsAdapter(tooMany).Save());
        }

        [Fact]
        public void ImportXML_ThatFailsLeavesNoSystemBehindAndTheDemoSystemIsStillBackedUp()
        {
            SystemData demo = DemoModeTests.StartOnTheDemoData();
            XMLImporter importer = new XMLImporter() { InsertedCKey = ServiceLocator.Current.GetService<ICLIQAPIActions>().GetElementIdentity(CLIQAPIPDPort.SystemKey) };
            XMLImportContext context = importer.ParseFile(WriteXMLFile(), XMLImportMode.FirstImport);

            // What the import of a new system runs in its progress view (WPF): its key group is on
            // a key line that the file does not hold.
            Exception exception = Record.Exception(() => typeof(XMLImporter).GetMethod("SaveSystemData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(importer, new object[] { context }));

            // MethodInfo.Invoke wraps what the method throws in a TargetInvocationException, so
            // the adapter's exception is the InnerException. Afterwards no system with the file's
            // number remains.
            Assert.IsType<KeyGroupsImportingInvalidDataException>(exception.InnerException);
            Assert.False(ServiceLocator.Current.GetService<ISystemsTransceiver>().ExistsSystemBySystemNumber(context.MKS));
            // The demo system's backup still reads its users' configurations.
            MBContext backup = new MBContext();
            // Writing the demo system's backup must still succeed after the failed import.
            backup.GetSystemBackupContent(demo.ID);
            backup.WriteSystemBackupContent(new MemoryStream());
        }

        [Fact]
        public void ImportXML_OfANewSystemIsInTheFullBackupAndRestoredWithoutCLIQInformation()
        {
            SystemData demo = DemoModeTests.StartOnTheDemoData();
            XMLImporter importer = new XMLImporter() { InsertedCKey = ServiceLocator.Current.GetService<ICLIQAPIActions>().GetElementIdentity(CLIQAPIPDPort.SystemKey) };
            string fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            File.WriteAllText(fileName, "<lockingSystem exportVersion=\"2\"><mksInfo><mksName>246810</mksName></mksInfo></lockingSystem>");
            // What the import of a new system runs in its progress view (WPF).
            typeof(XMLImporter).GetMethod("SaveSystemData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(importer, new object[] { importer.ParseFile(fileName, XMLImportMode.FirstImport) });

            // As the full backup's export, then the full restore, which deletes all systems and
            // saves the backup's.
            MBContext backup = new MBContext();
            // The backup now holds both the demo system and the imported one.
            backup.GetFullBackupContent();
            MemoryStream stream = new MemoryStream();
            backup.WriteFullBackupContent(stream, new ProtectedString("secret"));
            MBContext restore = new MBContext() { BackupType = ManagerBackupType.Full };
            restore.GetRestoreFullBackupContent(new MemoryStream(stream.ToArray()), new ProtectedString("secret"));
            // DeleteAllSystems is the full restore's private step, run before the backup's systems
            // are saved.
            typeof(FMBImporter).GetMethod("DeleteAllSystems", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new FMBImporter(), new object[0]);
            restore.RestoreSystemBackupData();

            ICLIQAPI cliqAPI = ServiceLocator.Current.GetService<ICLIQAPI>();
            int imported = ServiceLocator.Current.GetService<ISystemsService>().GetSystems().Single(s => s.SystemNumber == "246810").ID;
            // The imported system comes back without CLIQ software or system information, while
            // the demo system keeps both.
            Assert.Null(cliqAPI.Software.GetSoftwareInformation(imported));
            Assert.Null(cliqAPI.Systems.GetSystemInformation(imported));
            int restoredDemo = ServiceLocator.Current.GetService<ISystemsService>().GetSystems().Single(s => s.SystemNumber == demo.SystemNumber).ID;
            Assert.NotNull(cliqAPI.Software.GetSoftwareInformation(restoredDemo));
            Assert.NotNull(cliqAPI.Systems.GetSystemInformation(restoredDemo));
        }

        [Fact]
        public void ImportXML_OfANewSystemLeavesTheKeyLineCounterAboveTheKeyLinesAfterItsCylinderCutting()
        {
            DemoModeTests.StartOnTheDemoData();
            XMLImporter importer = new XMLImporter() { InsertedCKey = ServiceLocator.Current.GetService<ICLIQAPIActions>().GetElementIdentity(CLIQAPIPDPort.SystemKey) };
            string fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            File.WriteAllText(fileName, "<lockingSystem exportVersion=\"2\"><mksInfo><mksName>246812</mksName></mksInfo><keyCuttings>" +
                "<keyCutting id=\"CylinderSystemCode\"><name>C</name></keyCutting><keyCutting id=\"KC1\"><name>Staff line</name></keyCutting></keyCuttings></lockingSystem>");
            // What the import of a new system runs in its progress view (WPF).
            typeof(XMLImporter).GetMethod("SaveSystemData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(importer, new object[] { importer.ParseFile(fileName, XMLImportMode.FirstImport) });

            // The file's cylinder cutting makes no key line, and KC1 makes one.
            int imported = ServiceLocator.Current.GetService<ISystemsService>().GetSystemInDatabaseBySystemNumber("246812").ID;
            // The counter gives the ID of the next key line made in the program or by an extension.
            int nextID = ServiceLocator.Current.GetService<ISystemCountersTransceiver>().GetSystemCountersBySystem(imported).NextIDKeyLine;
            // The next key line ID must not be one already taken.
            Assert.DoesNotContain(nextID, ServiceLocator.Current.GetService<IKeyLinesTransceiver>().GetKeyLinesBySystem(imported).Select(k => k.ID));
        }

        [Fact]
        public void ExportXML_WritesTheSystemAsTheXMLImporterReadsIt()
        {
            ISystemsService systemsService = ServiceLocator.Current.GetService<ISystemsService>();
            systemsService.DataLoaded = true;
            SystemData system = systemsService.CreateSystem(new SystemData() { SystemNumber = "765432", Version = 4 });
            // A mobile PD with group 5 and UID 7, expected back from the export with ID 39_5_7.
            ServiceLocator.Current.GetService<IRemotePDsService>().CreateRemotePD(new RemotePD() { IDSystem = system.ID, ID = 1, Type = RemotePDType.MobilePD, CLIQGroup = 5, CLIQUID = 7, Name = "PD" });
            // Key lines made in the program have no external ID.
            ServiceLocator.Current.GetService<IKeyLinesService>().CreateKeyLine(new KeyLine() { IDSystem = system.ID, ID = 2, Name = "Staff" });
            // Two key lines without external ID, numbered 2 and 3; the key group sits on 3.
            ServiceLocator.Current.GetService<IKeyLinesService>().CreateKeyLine(new KeyLine() { IDSystem = system.ID, ID = 3, Name = "Guests" });
            ServiceLocator.Current.GetService<IKeyGroupsService>().CreateKeyGroup(new KeyGroup() { IDSystem = system.ID, ID = 1, IDKeyLine = 3, Name = "Guests", CLIQGroup = 9 });
            string fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");

            Assert.True(new XMLExporter().Export(fileName, system.ID));

            XMLImportContext context = new XMLImporter().ParseFile(fileName, XMLImportMode.Extension);
            Assert.Equal("765432", context.MKS);
            Assert.Equal(4, context.Data.ExportVersion);
            Assert.Equal("39_5_7", context.Data.RemotePDs.Single().ID);
            Assert.Equal(XMLRemotePDType.MOBILE_PD, context.Data.RemotePDs.Single().DeviceType);
            // The exported key group refers to its key line by the line's ID, 3.
            Assert.Equal("3", context.Data.KeyGroups.Single().KeyCuttingReference.Ref);
            XMLAdapterContext adapterContext = new XMLAdapterContext(new XMLImporter().ParseFile(fileName, XMLImportMode.FirstImport), IDSystem, CLIQAPIAACompany.Generic);
            new XMLKeyCuttingsAdapter(adapterContext).Save();
            // Imported again as a first import, the exported cuttings give both key lines in their
            // order.
            Assert.Equal(new[] { "Staff", "Guests" }, adapterContext.DataLookups.ImportedKeyLines.Values.Select(k => k.Name));
        }

        [Fact]
        public void ExportImportedBackAsAnExtensionIsRefusedAsNoNewerThanItsSystem()
        {
            SystemData system = DemoModeTests.StartOnTheDemoData();
            string fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");

            // What the export and the extension import run once their PIN and file are given.
            Assert.True(new XMLExporter().Export(fileName, system.ID));
            // Parsed as an extension of the demo system it came from.
            XMLImportContext extension = new XMLImporter().ParseFile(fileName, XMLImportMode.Extension);

            // The export carries the system's own version, and the stored version for that number
            // is the same, while an unknown number gives 0. Since the file isn't newer than its
            // system, it is refused.
            Assert.Equal(system.Version, extension.Data.ExportVersion);
            Assert.Equal(system.Version, ServiceLocator.Current.GetService<ISystemsTransceiver>().GetSystemVersionBySystemNumber(extension.MKS));
            Assert.Equal(0, ServiceLocator.Current.GetService<ISystemsTransceiver>().GetSystemVersionBySystemNumber(extension.MKS + "1"));
        }

        [Fact]
        public void ImportXMLExtension_ItsKeyLinesShowAndTheSameFileAgainIsRefused()
        {
            SystemData system = DemoModeTests.StartOnTheDemoData();
            IKeyLinesService keyLinesService = ServiceLocator.Current.GetService<IKeyLinesService>();
            ISystemsTransceiver systemsTransceiver = ServiceLocator.Current.GetService<ISystemsTransceiver>();
            // The names held before are kept, to check that the extension adds after them.
            string[] keyLines = keyLinesService.GetKeyLinesBySystem(system.ID).Select(k => k.Name).ToArray();
            string fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            // The file's version is one above the system's, and it adds two key cuttings.
            File.WriteAllText(fileName,
                "<lockingSystem exportVersion=\"" + (system.Version + 1) + "\"><mksInfo><mksName>" + system.SystemNumber + "</mksName></mksInfo><keyCuttings>" +
                "<keyCutting id=\"KC7\"><name>Harness line</name></keyCutting><keyCutting id=\"KC8\"><name>Annex line</name></keyCutting></keyCuttings></lockingSystem>");

            // What the extension import runs once its PIN and file are given; the progress view
            // needs WPF, so the update it runs is run directly.
            XMLImporter importer = new XMLImporter() { InsertedCKey = ServiceLocator.Current.GetService<ICLIQAPIActions>().GetElementIdentity(CLIQAPIPDPort.SystemKey), CKeyPDPort = CLIQAPIPDPort.SystemKey };
            XMLImportContext extension = importer.ParseFile(fileName, XMLImportMode.Extension);
            // The stored version is below the file's, which is what lets this extension through.
            Assert.True(systemsTransceiver.GetSystemVersionBySystemNumber(extension.MKS) < extension.Data.ExportVersion);
            typeof(XMLImporter).GetMethod("UpdateSystemData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(importer, new object[] { extension });

            // The new key lines come after the existing ones, in file order.
            Assert.Equal(keyLines.Concat(new[] { "Harness line", "Annex line" }), keyLinesService.GetKeyLinesBySystem(system.ID).Select(k => k.Name));
            // After the update the stored version has reached the file's, so the same file no
            // longer passes.
            Assert.False(systemsTransceiver.GetSystemVersionBySystemNumber(importer.ParseFile(fileName, XMLImportMode.Extension).MKS) < extension.Data.ExportVersion);
        }

        [Fact]
        public void UpdateELN_AddsACylinderWithoutElectronicProductWithEmptyCOptionsAndItsCLIQGroupsAsLockGroups()
        {
            SGUFIImportContext context = new ELSImporter().ParseFile(WriteSGUFIFile(".ELN", Systems("123456"), CylinderDoor()), SGUFIImportMode.FirstImport);

            // Update is run here. This context carries a new C-Key, where the other tests pass
            // null.
            new SGUFIELSCylindersAdapter(new SGUFIAdapterContext(context, IDSystem, CLIQAPIAACompany.Generic, new CKey())).Update();

            Cylinder cylinder = ServiceLocator.Current.GetService<ICylindersService>().GetCylinderByExternalID(IDSystem, "7");
            // Without an electronic product, both sides get eight zero bytes of COptions.
            Assert.Equal(new byte[8], cylinder.COptionsA.COptions);
            Assert.Equal(new byte[8], cylinder.COptionsB.COptions);
            // The section's integers 10 and 12 become the BRISANIA groups of sides A and B.
            Assert.Equal(new[] { 10, 12 }, new[] { cylinder.BRISANIAGroupA, cylinder.BRISANIAGroupB });
        }
    }
}
