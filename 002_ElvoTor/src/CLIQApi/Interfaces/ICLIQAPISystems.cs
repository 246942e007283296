using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Interfaces
{
    /// <summary>
    /// Secrets of the systems
    /// </summary>
    public interface ICLIQAPISystems
    {
        /// <summary>
        /// Gets the information of a system
        /// </summary>
        CLIQAPISystemInformation GetSystemInformation(int idSystem);

        /// <summary>
        /// Gets the update key common to the keys of a system
        /// </summary>
        ProtectedBytes GetCommonUpdateKey(int idSystem);

        /// <summary>
        /// Deletes the secrets of a system
        /// </summary>
        void DeleteSystem(int idSystem);
    }
}
