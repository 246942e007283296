// Stand-in in part: the remote keys (Krm) of a key are derived by the device maker's own key
// derivation, which can't be had here; GetKrm and GetKrm14 hand out the key's group key (KGR).
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Parts
{
    /// <summary>
    /// The secrets of the CLIQ groups of the systems, as the database keeps them.
    /// </summary>
    public class CLIQAPIGroups : CLIQAPIBase, ICLIQAPIGroups
    {
        public ProtectedBytes GetGroupSID(int idSystem, CLIQAPIFCode fCode, int group)
        {
            return Transceiver.GetGroup(idSystem, fCode, group)?.SID;
        }

        public ProtectedBytes GetKrm(int idSystem, CLIQAPIFCode fCode, int group, int uid)
        {
            return Transceiver.GetGroup(idSystem, fCode, group)?.KGR;
        }

        public ProtectedBytes GetKrm14(int idSystem, CLIQAPIFCode fCode, int group, int uid)
        {
            return GetKrm(idSystem, fCode, group, uid);
        }
    }
}
