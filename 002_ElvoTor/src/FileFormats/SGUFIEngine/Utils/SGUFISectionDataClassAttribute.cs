using System;
using ElvoTor.FileFormats.SGUFIEngine.Types;

namespace ElvoTor.FileFormats.SGUFIEngine.Utils
{
    /// <summary>
    /// Marks the class that reads one version of a section type; the newest one reads the older versions too.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class SGUFISectionDataClassAttribute : Attribute
    {
        public SGUFISectionDataClassAttribute(SGUFISectionType sectionType, int major, int minor)
        {
            SectionType = sectionType;
            Version = new SGUFIVersion(major, minor);
        }

        public SGUFISectionType SectionType { get; private set; }

        public SGUFIVersion Version { get; private set; }
    }
}
