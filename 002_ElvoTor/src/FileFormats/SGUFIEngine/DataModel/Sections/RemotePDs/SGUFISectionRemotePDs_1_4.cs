/*
 * Reads one remote PD record in layout 1.4. It holds its PID and IDPD, three name strings, an
 * Int16 type, a MAC string, two reference integers, and four PIDs for firmware and electronic
 * product.
 */
using System;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.RemotePDs
{
    /// <summary>
    /// Handles remote programming device sections tagged version 1.4.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.RemotePDs, 1, 4)]
    public class SGUFISectionRemotePDs_1_4 : SGUFISectionBase
    {
        #region Public properties
        public Int32 PID { get; set; }
        public Int32 IDPD { get; set; }
        public String PDName { get; set; }
        public String PDMark { get; set; }
        public String PDLabel { get; set; }
        public Int16 PDType { get; set; }
        /// <summary>
        /// MAC is kept as the string read, with no parsing into bytes and no format check.
        /// </summary>
        public String MAC { get; set; }
        public Int32 RefGroup { get; set; }
        public Int32 RefUID { get; set; }
        public Int32 PIDFirmware { get; set; }
        public Int32 PIDFirmwareHW { get; set; }
        public Int32 PIDElecProduct { get; set; }
        public Int32 PIDElecProductHW { get; set; }
        #endregion

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            PID = reader.ReadInteger();
            IDPD = reader.ReadInteger();
            PDName = reader.ReadString();
            PDMark = reader.ReadString();
            PDLabel = reader.ReadString();
            PDType = reader.ReadShort();
            MAC = reader.ReadString();
            RefGroup = reader.ReadInteger();
            RefUID = reader.ReadInteger();
            // The four PIDs come as firmware, firmware HW, electronic product and electronic
            // product HW, the same naming the 1.20 cylinder record uses for its A and B pairs.
            PIDFirmware = reader.ReadInteger();
            PIDFirmwareHW = reader.ReadInteger();
            PIDElecProduct = reader.ReadInteger();
            PIDElecProductHW = reader.ReadInteger();
        }
    }
}
