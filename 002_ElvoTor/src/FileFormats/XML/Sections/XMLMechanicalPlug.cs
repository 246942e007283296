/*
 * Maps the XML type mechanicalPlug to an empty class holding no data.
 */
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.XML.Sections
{
    [XmlType(TypeName = "mechanicalPlug")]
    public class XMLMechanicalPlug
    {
    }
}
