/*
 * Maps an empty basicSchedule element that carries no data of its own.
 */
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.XML.Sections
{
    [XmlType(TypeName = "basicSchedule")]
    public class XMLBasicSchedule
    {
    }
}
