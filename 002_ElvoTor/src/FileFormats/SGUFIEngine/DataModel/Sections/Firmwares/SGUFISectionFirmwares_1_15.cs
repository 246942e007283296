/*
 * Reads one firmware record in layout 1.15: four Int32 values (a PID, a major part, a minor part
 * and a version stamp), read after the common base fields.
 */
using System;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Firmwares
{
    /// <summary>
    /// Handles firmware sections tagged version 1.15.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.Firmwares, 1, 15)]
    public class SGUFISectionFirmwares_1_15 : SGUFISectionBase
    {
        #region Public properties
        public Int32 PID { get; set; }
        public Int32 MajorVersion { get; set; }
        public Int32 MinorVersion { get; set; }
        public Int32 VersionStamp { get; set; }
        #endregion

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // SGUFIFileReader files each of these records under this PID in its firmware lookup
            // once the whole file has been read.
            PID = reader.ReadInteger();
            MajorVersion = reader.ReadInteger();
            MinorVersion = reader.ReadInteger();
            VersionStamp = reader.ReadInteger();
        }
    }
}
