/*
 * Holds a controller version as separate major and minor integers.
 */
namespace ElvoTor.RemoteController.DataModel
{
    public class ControllerVersion
    {
        public ControllerVersion()
        {
            // Both parts default to zero, so an unfilled instance reads as version 0.0.
            MajorVersion = 0;
            MinorVersion = 0;
        }

        public ControllerVersion(int majorVersion, int minorVersion)
        {
            MajorVersion = majorVersion;
            MinorVersion = minorVersion;
        }


        public int MajorVersion { get; set; }
        public int MinorVersion { get; set; }

    }
}
