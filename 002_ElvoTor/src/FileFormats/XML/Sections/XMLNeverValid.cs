/*
 * Wraps a neverValid flag that XmlSerializer never writes, because NeverValidSpecified always
 * returns false.
 */
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.XML.Sections
{
    public class XMLNeverValid
    {
        [XmlElement("neverValid")]
        public bool NeverValid { get; set; }

        public bool NeverValidSpecified
        {
            get { return false; }
        }
    }
}
