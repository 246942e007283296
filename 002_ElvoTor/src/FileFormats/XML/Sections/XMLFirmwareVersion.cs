/*
 * Holds a firmware version as three integer elements: major, minor and stamp, each 0 until set.
 */
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.XML.Sections
{
    public class XMLFirmwareVersion
    {
        [XmlElement("major")]
        public int Major { get; set; }

        [XmlElement("minor")]
        public int Minor { get; set; }

        [XmlElement("stamp")]
        public int Stamp { get; set; }
    }
}
