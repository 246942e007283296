using System.Xml.Serialization;

namespace ElvoTor.FileFormats.XML.Sections
{
    /// <summary>
    /// Reference to a keyCutting element by its id.
    /// </summary>
    public class XMLKeyCuttingReference
    {
        public XMLKeyCuttingReference()
        {
            Ref = "";
        }

        [XmlAttribute("ref")]
        public string Ref { get; set; }
    }
}
