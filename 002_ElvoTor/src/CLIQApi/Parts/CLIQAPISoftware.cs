using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.Base;
using ElvoTor.CLIQApi.Parts.DataModel.Entities;

namespace ElvoTor.CLIQApi.Parts
{
    /// <summary>
    /// Software identity of the systems, as the database keeps it
    /// </summary>
    public class CLIQAPISoftware : CLIQAPIBase, ICLIQAPISoftware
    {
        public CLIQAPISoftwareInformation GetSoftwareInformation(int idSystem)
        {
            return Transceiver.GetSoftwareInformation(idSystem);
        }
    }
}
