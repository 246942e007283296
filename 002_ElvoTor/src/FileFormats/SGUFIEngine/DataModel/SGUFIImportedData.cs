/*
 * Holds everything parsed from an SGUFI file. There is one list per section kind, each typed to a
 * specific versioned section class, plus the chosen System, the CLIQ info and the Lookups. The
 * constructor creates every list and the Lookups object, and their setters are private. Code that
 * reads a file therefore adds to these instances rather than replacing them. System and
 * SystemCLIQInfo are not created here and stay null until they are assigned.
 */
using System.Collections.Generic;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Cylinders;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys;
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

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel
{
    /// <summary>
    /// The sections read from an SGUFI file.
    /// </summary>
    public class SGUFIImportedData
    {
        /// <summary>
        /// Every list starts empty, so a file without a given section yields an empty list, never
        /// null.
        /// </summary>
        public SGUFIImportedData()
        {
            Systems = new List<SGUFISectionSystem_1_0>();
            Persons = new List<SGUFISectionPersons_1_4>();
            PersonBySystem = new List<SGUFISectionPersonBySystem_1_0>();
            Cylinders = new List<SGUFISectionCylinders_1_20>();
            Firmwares = new List<SGUFISectionFirmwares_1_15>();
            EncryptedFirmwares = new List<SGUFISectionEncryptedFirmwares_1_0>();
            ElectronicProducts = new List<SGUFISectionElectronicProducts_1_20>();
            RemotePDs = new List<SGUFISectionRemotePDs_1_4>();
            ExtendedSchedules = new List<SGUFISectionExtSchedules_1_0>();
            HandOuts = new List<SGUFISectionHandOuts_1_1>();
            HandOutsHistoricHeaders = new List<SGUFISectionHandOutsHistoricHeaders_1_1>();
            HandOutsHistoricDetails = new List<SGUFISectionHandOutsHistoricDetails_1_1>();
            TaskLists = new List<SGUFISectionTaskList_1_0>();
            PreviousTaskLists = new List<SGUFISectionPrevTaskList_1_0>();
            // Lookups is created together with the lists, and its private setter keeps this same
            // instance for the life of the object.
            Lookups = new SGUFIDataLookups();
        }

        /// <summary>
        /// The system the file is imported as; the first of the file unless one is picked.
        /// </summary>
        public SGUFISectionSystem_1_0 System { get; set; }

        /// <summary>
        /// Every system of the file; a migration file may hold several.
        /// </summary>
        public List<SGUFISectionSystem_1_0> Systems { get; private set; }

        /// <summary>
        /// A single value rather than a list; it is null until set.
        /// </summary>
        public SGUFISectionSystemCLIQInfo_1_0 SystemCLIQInfo { get; set; }

        public List<SGUFISectionPersons_1_4> Persons { get; private set; }

        public List<SGUFISectionPersonBySystem_1_0> PersonBySystem { get; private set; }

        public List<SGUFISectionCylinders_1_20> Cylinders { get; private set; }

        public List<SGUFISectionFirmwares_1_15> Firmwares { get; private set; }

        public List<SGUFISectionEncryptedFirmwares_1_0> EncryptedFirmwares { get; private set; }

        public List<SGUFISectionElectronicProducts_1_20> ElectronicProducts { get; private set; }

        public List<SGUFISectionRemotePDs_1_4> RemotePDs { get; private set; }

        public List<SGUFISectionExtSchedules_1_0> ExtendedSchedules { get; private set; }

        public List<SGUFISectionHandOuts_1_1> HandOuts { get; private set; }

        public List<SGUFISectionHandOutsHistoricHeaders_1_1> HandOutsHistoricHeaders { get; private set; }

        public List<SGUFISectionHandOutsHistoricDetails_1_1> HandOutsHistoricDetails { get; private set; }

        public List<SGUFISectionTaskList_1_0> TaskLists { get; private set; }

        public List<SGUFISectionPrevTaskList_1_0> PreviousTaskLists { get; private set; }

        /// <summary>
        /// The sections by their ID in the file, and what has been saved for them.
        /// </summary>
        public SGUFIDataLookups Lookups { get; private set; }
    }
}
