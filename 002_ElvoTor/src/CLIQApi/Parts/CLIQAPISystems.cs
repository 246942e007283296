using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.Base;
using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.Utils.Security;
using System.Linq;

namespace ElvoTor.CLIQApi.Parts
{
    /// <summary>
    /// The CLIQ information of the systems, as the database keeps it.
    /// </summary>
    public class CLIQAPISystems : CLIQAPIBase, ICLIQAPISystems
    {
        /// <summary>
        /// Returns null when the system has no CLIQ information.
        /// </summary>
        public CLIQAPISystemInformation GetSystemInformation(int idSystem)
        {
            return Transceiver.GetSystemInformation(idSystem);
        }

        /// <summary>
        /// The update key that the system keys of the system share; null when it has none.
        /// </summary>
        public ProtectedBytes GetCommonUpdateKey(int idSystem)
        {
            return Transceiver.GetSystemKeysBySystem(idSystem).FirstOrDefault(systemKey => systemKey.KUpdate != null)?.KUpdate;
        }

        public void DeleteSystem(int idSystem)
        {
            Transceiver.DeleteSystem(idSystem);
        }
    }
}
