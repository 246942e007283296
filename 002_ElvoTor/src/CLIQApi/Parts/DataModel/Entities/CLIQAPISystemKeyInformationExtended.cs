using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Parts.DataModel.Entities
{
    /// <summary>
    /// A system key of a system, with its secrets.
    /// </summary>
    public class CLIQAPISystemKeyInformationExtended
    {
        public int IDSystem { get; set; }

        public int IDSystemKey { get; set; }

        public CLIQAPIFCode FCode { get; set; }

        public int Group { get; set; }

        public int UID { get; set; }

        public CLIQAPISystemKeyStatus Status { get; set; }

        public ProtectedBytes Kswid { get; set; }

        public ProtectedBytes KSWIDPWD { get; set; }

        public ProtectedBytes PIN { get; set; }

        public ProtectedBytes PUK { get; set; }

        public ProtectedBytes KUpdate { get; set; }
    }
}
