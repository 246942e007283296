using ElvoTor.CLIQApi.Types;

namespace ElvoTor.CLIQApi.Interfaces
{
    /// <summary>
    /// The local programming device
    /// </summary>
    public interface ICLIQAPILocalPD
    {
        /// <summary>
        /// Checks if the communication with the PD is working
        /// </summary>
        bool CheckLocalPDCommunication();

        /// <summary>
        /// Tries to autodetect the PD
        /// </summary>
        CLIQAPIAutodetectedLocalPDInformation AutodetectLocalPD();
    }
}
