using System.Collections.Generic;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.XML.Sections;

namespace ElvoTor.FileFormats.XML.AdapterUtils
{
    /// <summary>
    /// What the XML adapters have imported so far, for the adapters that run after them.
    /// </summary>
    public class XMLDataLookups
    {
        public XMLDataLookups()
        {
            ImportedKeyLines = new Dictionary<string, KeyLine>();
            ImportedKeyLinesXML = new Dictionary<string, XMLKeyCutting>();
            ExtendedKeyLines = new Dictionary<string, KeyLine>();
            ImportedKeyGroups = new Dictionary<string, KeyGroup>();
            ExtendedKeyGroups = new Dictionary<string, KeyGroup>();
            CKeyGroups = new Dictionary<string, XMLKeyGroup>();
            KeyLineKeyGroupsQty = new Dictionary<int, int>();
            KeyLineMechanicalKeysQty = new Dictionary<int, int>();
            KeyGroupElectronicKeysQty = new Dictionary<int, int>();
            ImportedCylinders = new Dictionary<string, Cylinder>();
            ImportedCLIQCylinderGroups = new Dictionary<string, CylinderGroup>();
        }

        /// <summary>
        /// Key lines by external ID.
        /// </summary>
        public Dictionary<string, KeyLine> ImportedKeyLines { get; private set; }

        /// <summary>
        /// Key cuttings of the file by external ID.
        /// </summary>
        public Dictionary<string, XMLKeyCutting> ImportedKeyLinesXML { get; private set; }

        /// <summary>
        /// Key lines created by an extension, by external ID.
        /// </summary>
        public Dictionary<string, KeyLine> ExtendedKeyLines { get; private set; }

        /// <summary>
        /// Key groups by external ID.
        /// </summary>
        public Dictionary<string, KeyGroup> ImportedKeyGroups { get; private set; }

        /// <summary>
        /// Key groups created by an extension, by external ID.
        /// </summary>
        public Dictionary<string, KeyGroup> ExtendedKeyGroups { get; private set; }

        /// <summary>
        /// Cylinders' own key groups of the file, by ID.
        /// </summary>
        public Dictionary<string, XMLKeyGroup> CKeyGroups { get; private set; }

        /// <summary>
        /// Number of key groups of each key line, by key line ID.
        /// </summary>
        public Dictionary<int, int> KeyLineKeyGroupsQty { get; private set; }

        /// <summary>
        /// Number of mechanical keys of each key line, by key line ID.
        /// </summary>
        public Dictionary<int, int> KeyLineMechanicalKeysQty { get; private set; }

        /// <summary>
        /// Number of electronic keys of each key group, by key group ID.
        /// </summary>
        public Dictionary<int, int> KeyGroupElectronicKeysQty { get; private set; }

        /// <summary>
        /// Cylinders by external ID.
        /// </summary>
        public Dictionary<string, Cylinder> ImportedCylinders { get; private set; }

        /// <summary>
        /// CLIQ cylinder groups by external ID.
        /// </summary>
        public Dictionary<string, CylinderGroup> ImportedCLIQCylinderGroups { get; private set; }
    }
}
