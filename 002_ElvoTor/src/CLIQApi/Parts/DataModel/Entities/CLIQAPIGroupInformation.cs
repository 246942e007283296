using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Parts.DataModel.Entities
{
    /// <summary>
    /// Secrets of a group of a system.
    /// </summary>
    public class CLIQAPIGroupInformation
    {
        public int IDSystem { get; set; }

        public CLIQAPIFCode FCode { get; set; }

        public int Group { get; set; }

        public ProtectedBytes SID { get; set; }

        public ProtectedBytes KGR { get; set; }
    }
}
