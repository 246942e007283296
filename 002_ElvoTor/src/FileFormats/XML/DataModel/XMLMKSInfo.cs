/*
 * Holds the system name element of an XML locking system file; the name starts as an empty string,
 * not null.
 */
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.XML.DataModel
{
    [XmlType(TypeName = "mksInfo")]
    public class XMLMKSInfo
    {
        public XMLMKSInfo()
        {
            MKSName = "";
        }

        [XmlElement("mksName")]
        public string MKSName { get; set; }
    }
}
