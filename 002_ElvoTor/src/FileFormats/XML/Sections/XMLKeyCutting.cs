/*
 * Describes one key cutting in the XML file, with its id as an attribute and its name and marking
 * as child elements.
 */
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.XML.Sections
{
    [XmlType(TypeName = "keyCutting")]
    public class XMLKeyCutting : XMLSection
    {
        public XMLKeyCutting()
        {
            // All three strings start empty rather than null, so an unset value is still written
            // as an empty attribute or element instead of being left out.
            ID = "";
            Name = "";
            Marking = "";
        }

        [XmlAttribute("id")]
        public string ID { get; set; }

        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("marking")]
        public string Marking { get; set; }
    }
}
