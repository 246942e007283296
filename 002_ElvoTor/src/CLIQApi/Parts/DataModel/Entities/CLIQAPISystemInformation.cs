/*
 * Plain settable record of one system: its ID, company, MKS and system type, with its Kdm and Kdes
 * keys kept as ProtectedBytes; it has no behaviour.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Parts.DataModel.Entities
{
    /// <summary>
    /// A system with its master keys.
    /// </summary>
    public class CLIQAPISystemInformation
    {
        public int IDSystem { get; set; }

        public CLIQAPIAACompany AACompany { get; set; }

        public string MKS { get; set; }

        public CLIQAPISystemType SystemType { get; set; }

        public ProtectedBytes Kdm { get; set; }

        public ProtectedBytes Kdes { get; set; }
    }
}
