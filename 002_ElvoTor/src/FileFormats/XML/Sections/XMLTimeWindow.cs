/*
 * Maps the timeWindow XML element to a type with no members.
 */
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.XML.Sections
{
    /// <summary>
    /// XmlSerializer names this type timeWindow.
    /// </summary>
    [XmlType(TypeName = "timeWindow")]
    public class XMLTimeWindow
    {
    }
}
