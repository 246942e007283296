/*
 * Stores a firmware version as Major, Minor and Stamp numbers, all zero by default. It supports
 * copying into a new or an existing instance and a field-by-field equality test.
 */
namespace ElvoTor.DataModel.SubModel
{
    public class FirmwareVersion
    {
        private int _Major;
        private int _Minor;
        private int _Stamp;

        public FirmwareVersion()
        {
            Major = 0;
            Minor = 0;
            Stamp = 0;
        }
        
        public FirmwareVersion(int major, int minor, int stamp)
        {
            Major = major;
            Minor = minor;
            Stamp = stamp;
        }

        public int Major { get => _Major; set => _Major = value; }
        public int Minor { get => _Minor; set => _Minor = value; }
        public int Stamp { get => _Stamp; set => _Stamp = value; }

        public FirmwareVersion CloneEntity()
        {
            return new FirmwareVersion
            {
                Major = this.Major,
                Minor = this.Minor,
                Stamp = this.Stamp
            };
        }

        /// <summary>
        /// Copies the three numbers into this instance, so existing references to it see the new
        /// version.
        /// </summary>
        public void AssignEntity(FirmwareVersion firmwareVersion)
        {
            Major = firmwareVersion.Major;
            Minor = firmwareVersion.Minor;
            Stamp = firmwareVersion.Stamp;
        }

        /// <summary>
        /// True only when Major, Minor and Stamp all match. There is no ordering, and a null
        /// argument throws. Example: 1.2.5 against 1.2.6 gives false at the Stamp check.
        /// </summary>
        public static bool Compare(FirmwareVersion version1, FirmwareVersion version2)
        {
            if (version1.Major != version2.Major) return false;
            if (version1.Minor != version2.Minor) return false;
            if (version1.Stamp != version2.Stamp) return false;
            return true;
        }
    }
}
