/*
 * Holds a major and a minor section version and orders them by major first, then minor.
 */
using System;

namespace ElvoTor.FileFormats.SGUFIEngine.Types
{
    /// <summary>
    /// Version of a section of an SGUFI file.
    /// </summary>
    public class SGUFIVersion : IComparable<SGUFIVersion>
    {
        public SGUFIVersion(int major, int minor)
        {
            Major = major;
            Minor = minor;
        }

        public int Major { get; private set; }

        public int Minor { get; private set; }

        public int CompareTo(SGUFIVersion other)
        {
            // For example, comparing 1.20 with 2.0 is decided by the majors and gives a negative
            // result, while 1.4 against 1.15 compares 4 with 15 and is also negative. A null other
            // throws when its Major is read.
            if (Major != other.Major)
            {
                return Major.CompareTo(other.Major);
            }

            return Minor.CompareTo(other.Minor);
        }

        public override string ToString()
        {
            return Major + "." + Minor;
        }
    }
}
