using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Interfaces
{
    /// <summary>
    /// Secrets of the groups of a system
    /// </summary>
    public interface ICLIQAPIGroups
    {
        /// <summary>
        /// Gets the SID of a group
        /// </summary>
        ProtectedBytes GetGroupSID(int idSystem, CLIQAPIFCode fCode, int group);

        /// <summary>
        /// Gets the remote key of a key
        /// </summary>
        ProtectedBytes GetKrm(int idSystem, CLIQAPIFCode fCode, int group, int uid);

        /// <summary>
        /// Gets the 14 byte remote key of a key
        /// </summary>
        ProtectedBytes GetKrm14(int idSystem, CLIQAPIFCode fCode, int group, int uid);
    }
}
