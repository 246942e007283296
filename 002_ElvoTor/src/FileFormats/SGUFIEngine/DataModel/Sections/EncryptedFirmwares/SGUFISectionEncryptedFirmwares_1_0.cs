/*
 * Reads one encrypted firmware record after the common base fields. It holds a PID, an Int16
 * firmware type, three Int32 version parts and a byte block, in that fixed order.
 */
using System;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.EncryptedFirmwares
{
    /// <summary>
    /// Handles encrypted firmware sections tagged version 1.0.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.EncryptedFirmwares, 1, 0)]
    public class SGUFISectionEncryptedFirmwares_1_0 : SGUFISectionBase
    {
        #region Public properties
        public Int32 PID { get; set; }
        public Int16 FirmwareType { get; set; }
        public Int32 MajorVersion { get; set; }
        public Int32 MinorVersion { get; set; }
        public Int32 Build { get; set; }
        public Byte[] Firmware { get; set; }
        #endregion

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            PID = reader.ReadInteger();
            FirmwareType = reader.ReadShort();
            MajorVersion = reader.ReadInteger();
            MinorVersion = reader.ReadInteger();
            Build = reader.ReadInteger();
            // The byte block is the last field, so the next record or section starts right after
            // whatever ReadBytes consumes.
            Firmware = reader.ReadBytes();
        }
    }
}
