/*
 * Maps a remotePd XML element for XmlSerializer, with id and updatedInVersion attributes and
 * elements for name, device type, generation, identifiers, firmware, offline options, network
 * names and flags. The ...Specified properties choose which optional parts are written. Firmware
 * appears only when a version part is positive. Each offline-options block appears only for its
 * matching device type and only with a positive setting. Network names appear only when non-empty,
 * and broken appears only when true.
 */
using ElvoTor.FileFormats.XML.Types;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.XML.Sections
{
    [XmlType(TypeName="remotePd")]
    public class XMLRemotePD
    {
        /// <summary>
        /// Creating the nested objects lets the ...Specified getters read their members without
        /// null checks. Generation starts at 1, while GR, UID and the device type keep their
        /// defaults.
        /// </summary>
        public XMLRemotePD()
        {
            ID = "";
            Name = "";
            this.Firmware = new XMLFirmwareVersion();
            this.WallPDOfflineOptions = new XMLWallPDOfflineOptions();
            this.MobilePDOfflineOptions = new XMLMobilePDOfflineOptions();
            FuturePlanned = false;
            Generation = 1;
            Broken = false;
        }

        [XmlAttribute("id")]
        public string ID { get; set; }

        [XmlAttribute("updatedInVersion")]
        public int UpdatedInVersion { get; set; }

        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("deviceType")]
        public XMLRemotePDType DeviceType { get; set; }

        [XmlElement("generation")]
        public int Generation { get; set; }

        [XmlElement("gr")]
        public int GR { get; set; }

        [XmlElement("uid")]
        public int UID { get; set; }

        [XmlElement("marking")]
        public string Marking { get; set; }

        [XmlElement("firmware")]
        public XMLFirmwareVersion Firmware { get; set; }

        [XmlElement("wallPdOfflineOptions")]
        public XMLWallPDOfflineOptions WallPDOfflineOptions { get; set; }

        [XmlElement("mobilePdOfflineOptions")]
        public XMLMobilePDOfflineOptions MobilePDOfflineOptions { get; set; }

        [XmlElement("macAddress")]
        public string MacAddress { get; set; }

        [XmlElement("hostname")]
        public string Hostname { get; set; }

        [XmlElement("futurePlanned")]
        public bool FuturePlanned { get; set; }

        [XmlElement("broken")]
        public bool Broken { get; set; }

        public bool WallPDOfflineOptionsSpecified
        {
            get
            {
                // The device type is checked first, so a MOBILE_PD with wall settings filled in
                // still omits wallPdOfflineOptions. After that check, any one of the four values
                // above zero is enough.
                if (this.DeviceType != XMLRemotePDType.WALL_PD)
                {
                    return false;
                }

                if (WallPDOfflineOptions.keyRevocationListExpirationTime > 0)
                {
                    return true;
                }

                if (WallPDOfflineOptions.OfflineUpdateCount > 0)
                {
                    return true;
                }

                if (WallPDOfflineOptions.OfflineUpdateRevalidationTime > 0)
                {
                    return true;
                }

                if (WallPDOfflineOptions.OfflineUpdateTimeLimit > 0)
                {
                    return true;
                }

                return false;
            }
        }

        public bool MobilePDOfflineOptionsSpecified
        {
            get
            {
                // The same rule applies to MOBILE_PD with three values; for example,
                // OfflineUpdateCount 5 with the rest at 0 writes the block.
                if (this.DeviceType != XMLRemotePDType.MOBILE_PD)
                    return false;

                if (MobilePDOfflineOptions.OfflineUpdateCount > 0)
                {
                    return true;
                }

                if (MobilePDOfflineOptions.OfflineUpdateRevalidationTime > 0)
                {
                    return true;
                }

                if (MobilePDOfflineOptions.OfflineUpdateTimeLimit > 0)
                {
                    return true;
                }

                return false;
            }
        }

        public bool MacAddressSpecified
        {
            // A null or empty string omits macAddress, and hostname follows the same rule.
            get { return !string.IsNullOrEmpty(MacAddress); }
        }

        public bool HostnameSpecified
        {
            get { return !string.IsNullOrEmpty(Hostname); }
        }

        public bool UpdatedInVersionSpecified
        {
            get { return UpdatedInVersion > 0; }
        }

        public bool FirmwareSpecified
        {
            get
            {
                // Firmware with Major, Minor and Stamp all at 0 counts as unset and is omitted;
                // Minor 3 alone is enough to write it.
                if (Firmware.Major > 0)
                {
                    return true;
                }

                if (Firmware.Minor > 0)
                {
                    return true;
                }

                if (Firmware.Stamp > 0)
                {
                    return true;
                }

                return false;
            }
        }

        public bool BrokenSpecified
        {
            // broken is written only as true; false leaves the element out, so a reader keeps the
            // constructor's false.
            get { return Broken; }
        }
    }
}
