using System.Xml.Serialization;

namespace ElvoTor.FileFormats.XML.Sections
{
    /// <summary>
    /// Written as an empty alwaysValid element; the flag tells whether it is there.
    /// </summary>
    public class XMLAlwaysValid
    {
        [XmlIgnore]
        public bool AlwaysValid { get; set; }
    }
}
