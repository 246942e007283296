/*
 * Reads one electronic product record of section version 1.20, the version its
 * SGUFISectionDataClass attribute declares. The base fields are read first, then seven 32-bit
 * integers and one byte block, in a fixed order.
 */
using System;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys
{
    /// <summary>
    /// Handles electronic product sections tagged version 1.20.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.ElectronicProducts, 1, 20)]
    public class SGUFISectionElectronicProducts_1_20 : SGUFISectionBase
    {
        #region Public properties
        public Int32 PID { get; set; }
        public Int32 PIDFirmware { get; set; }
        public Int32 LSLoak { get; set; }
        public Int32 LSLouk { get; set; }
        public Int32 LSNat { get; set; }
        public Int32 LSFat { get; set; }
        public Int32 LSSysLog { get; set; }
        public Byte[] COptions { get; set; }
        #endregion

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // The base fields come first in the stream. Each following read takes the next value,
            // so the order of the calls must follow the record layout: swapping two of them would
            // shift every later field.
            base.Read(reader, version);

            PID = reader.ReadInteger();
            PIDFirmware = reader.ReadInteger();
            LSLoak = reader.ReadInteger();
            LSLouk = reader.ReadInteger();
            LSNat = reader.ReadInteger();
            LSFat = reader.ReadInteger();
            LSSysLog = reader.ReadInteger();
            // COptions is the last field of the record and is read as a byte block through
            // ReadBytes.
            COptions = reader.ReadBytes();
        }
    }
}
