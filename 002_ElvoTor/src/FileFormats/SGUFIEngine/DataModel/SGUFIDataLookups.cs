using System.Collections.Generic;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Firmwares;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel
{
    /// <summary>
    /// The file's elements by their ID in the file, and what has been saved for them.
    /// </summary>
    public class SGUFIDataLookups
    {
        public SGUFIDataLookups()
        {
            IDs = new SGUFIDataLookupIDs();
            DictionaryFirmwares = new Dictionary<int, SGUFISectionFirmwares_1_15>();
            DictionaryElectronicProducts = new Dictionary<int, SGUFISectionElectronicProducts_1_20>();
            DictionaryOldIDPersons = new Dictionary<int, Person>();
            DictionaryOldIDElectronicKeys = new Dictionary<int, ElectronicKey>();
            DictionaryOldIDMechanicalKeys = new Dictionary<int, MechanicalKey>();
            DictionaryOldIDCylinders = new Dictionary<int, Cylinder>();
            DictionaryOldIDCKeys = new Dictionary<int, CKey>();
            CylindersByOldAccessesIndex = new Dictionary<int, Cylinder>();
            CylinderAccessesIndexConversor = new Dictionary<int, int>();
            CylindersAdded = new List<Cylinder>();
        }

        public SGUFIDataLookupIDs IDs { get; private set; }

        public Dictionary<int, SGUFISectionFirmwares_1_15> DictionaryFirmwares { get; private set; }

        public Dictionary<int, SGUFISectionElectronicProducts_1_20> DictionaryElectronicProducts { get; private set; }

        public Dictionary<int, Person> DictionaryOldIDPersons { get; private set; }

        public Dictionary<int, ElectronicKey> DictionaryOldIDElectronicKeys { get; private set; }

        public Dictionary<int, MechanicalKey> DictionaryOldIDMechanicalKeys { get; private set; }

        public Dictionary<int, Cylinder> DictionaryOldIDCylinders { get; private set; }

        public Dictionary<int, CKey> DictionaryOldIDCKeys { get; private set; }

        /// <summary>
        /// Cylinders saved, by their accesses index in the file.
        /// </summary>
        public Dictionary<int, Cylinder> CylindersByOldAccessesIndex { get; private set; }

        /// <summary>
        /// Accesses index given to each accesses index of the file.
        /// </summary>
        public Dictionary<int, int> CylinderAccessesIndexConversor { get; private set; }

        /// <summary>
        /// Cylinders that an extension added.
        /// </summary>
        public List<Cylinder> CylindersAdded { get; private set; }
    }
}
