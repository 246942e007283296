/*
 * Maps the lockingSystem root element of an XML file for XmlSerializer, with an export version
 * attribute and five child parts.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using ElvoTor.FileFormats.XML.Sections;

namespace ElvoTor.FileFormats.XML.DataModel
{
    /// <summary>
    /// Root of an XML locking system file.
    /// </summary>
    [XmlRoot("lockingSystem")]
    public class XMLLockingSystem
    {
        public XMLLockingSystem()
        {
            // Because the constructor creates every child object, a document that lacks one of
            // these elements still leaves that property as an empty object rather than null after
            // deserializing.
            MKSInfo = new XMLMKSInfo();
            KeyCuttings = new List<XMLKeyCutting>();
            KeyGroups = new List<XMLKeyGroup>();
            RemotePDs = new XMLRemotePDs();
            UnprogrammedElements = new XMLUnprogrammedElements();
        }

        /// <summary>
        /// ExportVersion stays 0 when the attribute is absent.
        /// </summary>
        [XmlAttribute("exportVersion")]
        public int ExportVersion { get; set; }

        [XmlElement("mksInfo")]
        public XMLMKSInfo MKSInfo { get; set; }

        [XmlArray("keyCuttings")]
        public List<XMLKeyCutting> KeyCuttings { get; set; }

        [XmlArray("keyGroups")]
        public List<XMLKeyGroup> KeyGroups { get; set; }

        [XmlArray("remotePds")]
        public XMLRemotePDs RemotePDs { get; set; }

        [XmlElement("unprogrammedElements")]
        public XMLUnprogrammedElements UnprogrammedElements { get; set; }
    }
}
