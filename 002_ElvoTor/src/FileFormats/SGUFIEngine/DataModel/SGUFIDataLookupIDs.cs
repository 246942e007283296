using System.Collections.Generic;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel
{
    /// <summary>
    /// Highest IDs saved so far, and the IDs given to the file's elements.
    /// </summary>
    public class SGUFIDataLookupIDs
    {
        public SGUFIDataLookupIDs()
        {
            IDCylinderGroups = new Dictionary<int, int>();
        }

        public int MaxIDCylinder { get; set; }

        public int MaxIDRemotePD { get; set; }

        /// <summary>
        /// Cylinder group IDs of the database, by their ID in the file.
        /// </summary>
        public Dictionary<int, int> IDCylinderGroups { get; private set; }
    }
}
