/*
 * Turns an SGUFI file into one SGUFIImportedData object. Read checks the signature and then calls
 * ReadSection until the stream is used up. ReadSection reads a section header, finds the
 * registered class for the section type in DataClasses, refuses versions newer than that class,
 * and reads one object per record, which Add sorts into the matching collection. The firmware and
 * electronic product lookups by PID are built only after the stream is closed. A new section class
 * must be added both to DataClasses and as a case in Add.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Cylinders;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.EncryptedFirmwares;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ExtendedSchedules;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Firmwares;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.HandOuts;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.HandOutsHistoricDetails;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.HandOutsHistoricHeaders;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Persons;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.PreviousTaskList;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.RemotePDs;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Systems;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.TaskList;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine
{
    /// <summary>
    /// Reads an SGUFI file (ELS, ELN, ELX or A2B): the text "SGUFI", then its sections, each a
    /// 32-bit type, major version, minor version and record count followed by its records. Each
    /// section is read by the newest class of its type, up to the fields of the file's
    /// version; a section newer than that class, or of an unknown type, refuses the file.
    /// </summary>
    public class SGUFIFileReader
    {
        #region Constants
        public const string Signature = "SGUFI";
        #endregion

        #region Fields

        /// <summary>
        /// The newest class of each section type, the one the imported data holds.
        /// </summary>
        private static readonly Dictionary<SGUFISectionType, Type> DataClasses = new[]
        {
            typeof(SGUFISectionSystem_1_0), typeof(SGUFISectionSystemCLIQInfo_1_0), typeof(SGUFISectionPersons_1_4),
            typeof(SGUFISectionPersonBySystem_1_0), typeof(SGUFISectionCylinders_1_20), typeof(SGUFISectionFirmwares_1_15),
            typeof(SGUFISectionEncryptedFirmwares_1_0), typeof(SGUFISectionElectronicProducts_1_20), typeof(SGUFISectionRemotePDs_1_4),
            typeof(SGUFISectionExtSchedules_1_0), typeof(SGUFISectionHandOuts_1_1), typeof(SGUFISectionHandOutsHistoricHeaders_1_1),
            typeof(SGUFISectionHandOutsHistoricDetails_1_1), typeof(SGUFISectionTaskList_1_0), typeof(SGUFISectionPrevTaskList_1_0)
        }.ToDictionary(t => t.GetCustomAttribute<SGUFISectionDataClassAttribute>().SectionType);

        #endregion

        #region Public methods

        /// <summary>
        /// Reads every section of the file.
        /// </summary>
        public SGUFIImportedData Read(string fileName)
        {
            SGUFIImportedData data = new SGUFIImportedData();

            using (FileStream stream = File.OpenRead(fileName))
            {
                CustomStreamReader reader = new CustomStreamReader(stream);
                try
                {
                    // A file whose first five characters are not exactly SGUFI, compared
                    // case-sensitively, is refused before any section is read, with the file name
                    // as the message.
                    if (reader.ReadFixedString(Signature.Length) != Signature)
                    {
                        throw new InvalidDataException(fileName);
                    }

                    // Sections follow one another with no count or end marker, so reading stops
                    // only when the position reaches the length. Each ReadSection call must
                    // consume its whole section for the next header to line up.
                    while (reader.Position < reader.Length)
                    {
                        ReadSection(reader, data);
                    }
                }
                finally
                {
                    // Disposing the reader in finally, inside the stream's using, closes it even
                    // when a section throws.
                    reader.Dispose();
                }
            }

            // The lookups are filled after every section has been read, so they cover all records
            // whatever order the sections had in the file. If a PID occurs more than once, the
            // record read last is the one assigned last.
            foreach (SGUFISectionFirmwares_1_15 firmware in data.Firmwares)
            {
                data.Lookups.DictionaryFirmwares[firmware.PID] = firmware;
            }

            foreach (SGUFISectionElectronicProducts_1_20 electronicProduct in data.ElectronicProducts)
            {
                data.Lookups.DictionaryElectronicProducts[electronicProduct.PID] = electronicProduct;
            }

            return data;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Reads one section header and all its records. For example, type Cylinders with version
        /// 1.4 and count 3 finds SGUFISectionCylinders_1_20; since 1.20 compared with 1.4 is
        /// positive, three cylinder objects are read, each given version 1.4.
        /// </summary>
        private void ReadSection(ICustomStreamReader reader, SGUFIImportedData data)
        {
            SGUFISectionType sectionType = (SGUFISectionType)reader.ReadInteger();
            // C# evaluates arguments left to right, so the first integer becomes the major part
            // and the second the minor part.
            SGUFIVersion version = new SGUFIVersion(reader.ReadInteger(), reader.ReadInteger());
            int count = reader.ReadInteger();

            Type dataClass = GetDataClass(sectionType);
            // An unknown type, or a section version above the class's own, ends the import. An
            // older or equal version is passed on to the class. Minor parts compare as integers,
            // so 1.4 is older than 1.15.
            if (dataClass == null || dataClass.GetCustomAttribute<SGUFISectionDataClassAttribute>().Version.CompareTo(version) < 0)
            {
                throw new InvalidDataException(sectionType + " " + version);
            }

            // A count of zero or less reads no records, leaving the section as only its header.
            for (int i = 0; i < count; i++)
            {
                // CreateInstance needs each registered class to have a public parameterless
                // constructor.
                SGUFISectionBase section = (SGUFISectionBase)Activator.CreateInstance(dataClass);
                section.Read(reader, version);
                Add(data, section);
            }
        }

        /// <summary>
        /// The class that reads the section type, or null when none does.
        /// </summary>
        private Type GetDataClass(SGUFISectionType sectionType)
        {
            Type dataClass;
            return DataClasses.TryGetValue(sectionType, out dataClass) ? dataClass : null;
        }

        /// <summary>
        /// Sorts a record by its runtime class. With no default case, a registered class that has
        /// no case here is read and then silently dropped. Because type patterns also match
        /// subclasses, the first case that fits wins.
        /// </summary>
        private void Add(SGUFIImportedData data, SGUFISectionBase section)
        {
            switch (section)
            {
                // The first system record becomes data.System and later ones never replace it,
                // while every system record, the first included, is also added to Systems.
                case SGUFISectionSystem_1_0 system:
                    if (data.System == null)
                    {
                        data.System = system;
                    }
                    data.Systems.Add(system);
                    break;
                case SGUFISectionSystemCLIQInfo_1_0 systemCLIQInfo:
                    // Each later CLIQ info record overwrites the previous one, so only the last
                    // one is kept.
                    data.SystemCLIQInfo = systemCLIQInfo;
                    break;
                case SGUFISectionPersons_1_4 person:
                    data.Persons.Add(person);
                    break;
                case SGUFISectionPersonBySystem_1_0 personBySystem:
                    data.PersonBySystem.Add(personBySystem);
                    break;
                case SGUFISectionCylinders_1_20 cylinder:
                    data.Cylinders.Add(cylinder);
                    break;
                case SGUFISectionFirmwares_1_15 firmware:
                    data.Firmwares.Add(firmware);
                    break;
                case SGUFISectionEncryptedFirmwares_1_0 encryptedFirmware:
                    data.EncryptedFirmwares.Add(encryptedFirmware);
                    break;
                case SGUFISectionElectronicProducts_1_20 electronicProduct:
                    data.ElectronicProducts.Add(electronicProduct);
                    break;
                case SGUFISectionRemotePDs_1_4 remotePD:
                    data.RemotePDs.Add(remotePD);
                    break;
                case SGUFISectionExtSchedules_1_0 extendedSchedule:
                    data.ExtendedSchedules.Add(extendedSchedule);
                    break;
                case SGUFISectionHandOuts_1_1 handOut:
                    data.HandOuts.Add(handOut);
                    break;
                case SGUFISectionHandOutsHistoricHeaders_1_1 historicHeader:
                    data.HandOutsHistoricHeaders.Add(historicHeader);
                    break;
                case SGUFISectionHandOutsHistoricDetails_1_1 historicDetail:
                    data.HandOutsHistoricDetails.Add(historicDetail);
                    break;
                case SGUFISectionTaskList_1_0 taskList:
                    data.TaskLists.Add(taskList);
                    break;
                case SGUFISectionPrevTaskList_1_0 previousTaskList:
                    data.PreviousTaskLists.Add(previousTaskList);
                    break;
            }
        }

        #endregion
    }
}
