/*
 * Maps a tag element whose text content becomes the Tag string.
 */
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.XML.Sections
{
    [XmlType(TypeName = "tag")]
    public class XMLTag
    {
        [XmlText]
        public string Tag { get; set; }
    }
}
