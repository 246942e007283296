using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel;
using ElvoTor.Types.Schedules;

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

        /// <summary>
        /// Advanced schedule slots need a key whose firmware version has been read.
        /// </summary>
        public bool SupportsAdvancedSchedule(ASIC asicVersion, FirmwareVersion firmwareVersion)
        {
            return !IsFirmwareVersionEmpty(firmwareVersion);
        }

        /// <summary>
        /// A standard schedule can go to any key; an advanced one only to a key that supports it.
        /// </summary>
        public bool CanCloneSchedules(ElectronicKey sourceKey, ElectronicKey targetKey)
        {
            return sourceKey.ScheduleMode != KeyScheduleMode.Advanced || SupportsAdvancedSchedule(targetKey.ASICVersion, targetKey.FirmwareVersion);
        }
    }
}
