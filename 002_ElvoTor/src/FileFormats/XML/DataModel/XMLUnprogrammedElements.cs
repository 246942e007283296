/*
 * Holds the key groups and remote PDs that the XML file lists as unprogrammed elements. The
 * constructor creates both collections, so callers can add entries at once, and a deserialized
 * object still has them when the file leaves them out.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using ElvoTor.FileFormats.XML.Sections;

namespace ElvoTor.FileFormats.XML.DataModel
{
    [XmlType(TypeName = "unprogrammedElements")]
    public class XMLUnprogrammedElements
    {
        public XMLUnprogrammedElements()
        {
            KeyGroups = new List<XMLKeyGroup>();
            RemotePDs = new XMLRemotePDs();
        }

        [XmlArray("keyGroups")]
        public List<XMLKeyGroup> KeyGroups { get; set; }

        [XmlArray("remotePds")]
        public XMLRemotePDs RemotePDs { get; set; }
    }
}
