/*
 * Maps a keyGroup XML element for XmlSerializer, with id and updatedInVersion attributes and child
 * elements for name, device type, gr, cutting reference and two flags. By the XmlSerializer
 * convention, updatedInVersion and cutting are left out of the output when their ...Specified
 * property returns false.
 */
using ElvoTor.FileFormats.XML.Types;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.XML.Sections
{
    [XmlType(TypeName = "keyGroup")]
    public class XMLKeyGroup : XMLSection
    {
        public XMLKeyGroup()
        {
            ID = "";
            Name = "";
            KeyCuttingReference = new XMLKeyCuttingReference();
            FuturePlanned = false;
        }

        [XmlAttribute("id")]
        public string ID { get; set; }

        [XmlAttribute("updatedInVersion")]
        public int UpdatedInVersion { get; set; }

        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("deviceType")]
        public XMLKeyDeviceType DeviceType { get; set; }

        [XmlElement("gr")]
        public int GR { get; set; }

        [XmlElement("cutting")]
        public XMLKeyCuttingReference KeyCuttingReference { get; set; }

        [XmlElement("brokenSid")]
        public bool BrokenSID { get; set; }

        [XmlElement("futurePlanned")]
        public bool FuturePlanned { get; set; }

        public bool UpdatedInVersionSpecified
        {
            // The default of 0 omits the attribute; for example, 3 writes updatedInVersion="3".
            get { return UpdatedInVersion > 0; }
        }

        public bool KeyCuttingReferenceSpecified
        {
            // A whitespace-only Ref counts as empty, so "  " omits cutting; reading this throws if
            // KeyCuttingReference or its Ref is null.
            get { return KeyCuttingReference.Ref.Trim() != ""; }
        }
    }
}
