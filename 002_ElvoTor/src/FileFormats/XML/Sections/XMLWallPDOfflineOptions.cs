/*
 * Holds a wall PD's offline options as four integer elements: the key revocation list expiration
 * time and the count, time limit and revalidation time for offline updates. No constructor sets
 * them, so each stays 0 until assigned.
 */
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.XML.Sections
{
    [XmlType(TypeName = "wallPdOfflineOptions")]
    public class XMLWallPDOfflineOptions
    {
        [XmlElement("keyRevocationListExpirationTime")]
        public int keyRevocationListExpirationTime { get; set; }

        [XmlElement("offlineUpdateCount")]
        public int OfflineUpdateCount { get; set; }

        [XmlElement("offlineUpdateTimeLimit")]
        public int OfflineUpdateTimeLimit { get; set; }

        [XmlElement("offlineUpdateRevalidationTime")]
        public int OfflineUpdateRevalidationTime { get; set; }
    }
}
