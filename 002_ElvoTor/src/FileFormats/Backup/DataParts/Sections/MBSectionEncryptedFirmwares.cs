/*
 * Copies a system's encrypted firmware images between the data model and the XML backup. GetData
 * asks the encrypted-firmwares service for the images of one system and flattens each one: the
 * type enum becomes an int and the version becomes three ints. SaveData reverses this and creates
 * one image per element through EncryptedFirmwaresTransceiver. Restored images take the target
 * system's ID, not the IDSystem stored with them.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Types.EncryptedFirmwares;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    /// <summary>
    /// Encrypted firmware images of a system, one "EncryptedFirmware" element each.
    /// </summary>
    [XmlRoot("EncryptedFirmwares")]
    public class MBSectionEncryptedFirmwares : MBDataPart
    {
        /// <summary>
        /// The list starts empty so that GetData can append to it and the XML serializer can fill
        /// it when reading.
        /// </summary>
        public MBSectionEncryptedFirmwares()
        {
            EncryptedFirmwares = new List<MBSectionEncryptedFirmware>();
        }

        [XmlElement("EncryptedFirmware")]
        public List<MBSectionEncryptedFirmware> EncryptedFirmwares { get; set; }

        public void GetData(MBContext context, int idSystem)
        {
            // The service is resolved through the ServiceLocator on every call. GetData only
            // appends, so calling it twice on one object duplicates every image.
            var encryptedFirmwaresService = Utils.DependencyInjection.ServiceLocator.Current.GetService<Services.Interfaces.IEncryptedFirmwaresService>();
            foreach (EncryptedFirmware encryptedFirmware in encryptedFirmwaresService.GetEncryptedFirmwaresBySystem(idSystem))
            {
                EncryptedFirmwares.Add(new MBSectionEncryptedFirmware()
                {
                    IDSystem = encryptedFirmware.IDSystem,
                    Type = (int)encryptedFirmware.Type,
                    VersionMajor = encryptedFirmware.Version.Major,
                    VersionMinor = encryptedFirmware.Version.Minor,
                    VersionStamp = encryptedFirmware.Version.Stamp,
                    Firmware = encryptedFirmware.Firmware
                });
            }
        }

        public void SaveData(MBContext context, int idSystem)
        {
            for (int i = 0; i < EncryptedFirmwares.Count; i++)
            {
                MBSectionEncryptedFirmware item = EncryptedFirmwares[i];
                // IDSystem comes from the idSystem argument, so item.IDSystem from the backup is
                // not used. The version is rebuilt from its three stored parts: Major 2, Minor 1
                // and Stamp 7 give new FirmwareVersion(2, 1, 7).
                EncryptedFirmwaresTransceiver.CreateEncryptedFirmware(new EncryptedFirmware()
                {
                    IDSystem = idSystem,
                    Type = (EncryptedFirmwareType)item.Type,
                    Version = new FirmwareVersion(item.VersionMajor, item.VersionMinor, item.VersionStamp),
                    Firmware = item.Firmware
                });
            }
        }
    }
}
