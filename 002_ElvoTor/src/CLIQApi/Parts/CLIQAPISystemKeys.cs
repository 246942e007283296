using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.Base;

namespace ElvoTor.CLIQApi.Parts
{
    /// <summary>
    /// The system keys (C-Keys) of the systems, as the database keeps them.
    /// </summary>
    public class CLIQAPISystemKeys : CLIQAPIBase, ICLIQAPISystemKeys
    {
        /// <summary>
        /// Clears the secrets of the system key from the database.
        /// </summary>
        public void DisableSystemKey(int idSystem, int group, int uid)
        {
            Transceiver.DisableSystemKey(idSystem, group, uid);
        }
    }
}
