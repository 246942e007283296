/*
 * Maps the XML type keyLessPlug to an empty class holding no data.
 */
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.XML.Sections
{
    [XmlType(TypeName = "keyLessPlug")]
    public class XMLKeyLessPlug
    {
    }
}
