/*
 * Holds one remote programming device in a flat, serializable form. Type and Status are stored as
 * ints, the firmware version as three ints, the heartbeat as a nullable date and the certificates
 * as byte arrays. GetData copies the fields from a RemotePD. CreateRemotePD reverses the copy: it
 * keeps the backed-up ID but takes the system ID it is given.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel;
using ElvoTor.DataModel.SubModel.RemotePDs;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Types.RemotePDs;
using System;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    /// <summary>
    /// One remote programming device in a backup.
    /// </summary>
    public class MBSectionRemotePD : MBDataPart
    {
        /// <summary>
        /// The strings start empty rather than null, so a section that GetData never filled
        /// restores empty text.
        /// </summary>
        public MBSectionRemotePD()
        {
            IDExternal = "";
            Name = "";
            Marking = "";
            Hostname = "";
            MACAddress = "";
        }

        public int IDSystem { get; set; }
        public int ID { get; set; }
        public string IDExternal { get; set; }
        public string Name { get; set; }
        public string Marking { get; set; }
        public string Hostname { get; set; }
        public string MACAddress { get; set; }
        public int Type { get; set; }
        public int Status { get; set; }
        public int Version { get; set; }
        public int FirmwareVersionMajor { get; set; }
        public int FirmwareVersionMinor { get; set; }
        public int FirmwareVersionStamp { get; set; }
        public int BRISANIAGroup { get; set; }
        public int CLIQGroup { get; set; }
        public int CLIQUID { get; set; }
        /// <summary>
        /// Nullable, so a device without a recorded heartbeat keeps null through the backup and
        /// back.
        /// </summary>
        public DateTime? LastHeartbeat { get; set; }
        /// <summary>
        /// Both certificate arrays are assigned by reference, in GetData and in CreateRemotePD. The
        /// backup object and the model therefore share the same array instances. XmlSerializer
        /// writes byte arrays as base64 text.
        /// </summary>
        public byte[] WallPDCertificate { get; set; }
        public byte[] WallPDCertificatePrivate { get; set; }

        public void GetData(MBContext context, RemotePD remotePD)
        {
            IDSystem = remotePD.IDSystem;
            ID = remotePD.ID;
            IDExternal = remotePD.IDExternal;
            Name = remotePD.Name;
            Marking = remotePD.Marking;
            Hostname = remotePD.Hostname;
            MACAddress = remotePD.MACAddress;
            Type = (int)remotePD.Type;
            Status = (int)remotePD.Status;
            Version = remotePD.Version;
            // The version is split into its three parts for storage and recombined in
            // CreateRemotePD.
            FirmwareVersionMajor = remotePD.FirmwareVersion.Major;
            FirmwareVersionMinor = remotePD.FirmwareVersion.Minor;
            FirmwareVersionStamp = remotePD.FirmwareVersion.Stamp;
            BRISANIAGroup = remotePD.BRISANIAGroup;
            CLIQGroup = remotePD.CLIQGroup;
            CLIQUID = remotePD.CLIQUID;
            LastHeartbeat = remotePD.LastHeartbeat;
            WallPDCertificate = remotePD.WallPDCertificate;
            WallPDCertificatePrivate = remotePD.WallPDCertificatePrivate;
        }

        /// <summary>
        /// The device with its backed-up ID under the target system.
        /// </summary>
        public RemotePD CreateRemotePD(int idSystem)
        {
            // Only IDSystem is replaced. Device 12 of system 3, restored with idSystem 8, becomes
            // device 12 of system 8.
            return new RemotePD
            {
                IDSystem = idSystem,
                ID = ID,
                IDExternal = IDExternal,
                Name = Name,
                Marking = Marking,
                Hostname = Hostname,
                MACAddress = MACAddress,
                Type = (RemotePDType)Type,
                Status = (RemotePDStatus)Status,
                Version = Version,
                FirmwareVersion = new FirmwareVersion(FirmwareVersionMajor, FirmwareVersionMinor, FirmwareVersionStamp),
                BRISANIAGroup = BRISANIAGroup,
                CLIQGroup = CLIQGroup,
                CLIQUID = CLIQUID,
                LastHeartbeat = LastHeartbeat,
                WallPDCertificate = WallPDCertificate,
                WallPDCertificatePrivate = WallPDCertificatePrivate
            };
        }
    }
}
