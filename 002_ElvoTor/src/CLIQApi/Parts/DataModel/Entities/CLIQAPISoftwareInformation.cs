using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Parts.DataModel.Entities
{
    /// <summary>
    /// The software identity of a system, with its password key.
    /// </summary>
    public class CLIQAPISoftwareInformation
    {
        public int IDSystem { get; set; }

        public CLIQAPIAACompany AACompany { get; set; }

        public CLIQAPIFCode SwFCode { get; set; }

        public ProtectedBytes KPWD { get; set; }
    }
}
