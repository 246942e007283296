/*
 * Holds three integer offline-update settings, each written as its own child element; XMLRemotePD
 * decides whether the whole block is written.
 */
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.XML.Sections
{
    [XmlType(TypeName = "mobilePdOfflineOptions")]
    public class XMLMobilePDOfflineOptions
    {
        [XmlElement("offlineUpdateCount")]
        public int OfflineUpdateCount { get; set; }

        [XmlElement("offlineUpdateTimeLimit")]
        public int OfflineUpdateTimeLimit { get; set; }

        [XmlElement("offlineUpdateRevalidationTime")]
        public int OfflineUpdateRevalidationTime { get; set; }
    }
}
