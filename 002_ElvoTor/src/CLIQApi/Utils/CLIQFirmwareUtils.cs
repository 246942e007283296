using ElvoTor.DataModel.SubModel;

namespace ElvoTor.CLIQApi.Utils
{
    /// <summary>
    /// Tools for the firmware versions of the CLIQ elements
    /// </summary>
    public class CLIQFirmwareUtils
    {
        /// <summary>
        /// A version that was never read: none, or 0.0.0
        /// </summary>
        public bool IsFirmwareVersionEmpty(FirmwareVersion firmwareVersion)
        {
            return firmwareVersion == null || FirmwareVersion.Compare(firmwareVersion, new FirmwareVersion());
        }
    }
}
