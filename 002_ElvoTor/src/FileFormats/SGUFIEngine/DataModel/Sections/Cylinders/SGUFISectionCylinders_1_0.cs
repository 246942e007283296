/*
 * Reads one cylinder record of section version 1.0 from an SGUFI stream. It reads the base fields
 * first, then 22 fields in a fixed order that mixes 32-bit integers, 16-bit integers and strings.
 * Each reader call takes the next value, so the order of the calls is the record layout.
 */
using System;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Cylinders
{
    /// <summary>
    /// Handles cylinder sections tagged version 1.0.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.Cylinders, 1, 0)]
    public class SGUFISectionCylinders_1_0 : SGUFISectionBase
    {
        #region Public properties
        public Int32 PID { get; set; }
        public Int32 XBlock { get; set; }
        public String CylName { get; set; }
        public String SecondName { get; set; }
        public String CylMark { get; set; }
        public String AltCylMark { get; set; }
        public String Colour { get; set; }
        public String AdditionalInfo { get; set; }
        public String CylTypeName { get; set; }
        public String LockType { get; set; }
        /// <summary>
        /// The lengths are kept as the strings found in the file, not as numbers.
        /// </summary>
        public String LengthA { get; set; }
        public String LengthB { get; set; }
        public Int32 Qty { get; set; }
        /// <summary>
        /// The Int16 properties are read with ReadShort. Each property must be read with the method
        /// that matches its declared type, or every later field is misread.
        /// </summary>
        public Int16 CLIQType { get; set; }
        public Int16 DeviceType { get; set; }
        /// <summary>
        /// The hardware values are read grouped by side: group and UID of A, then group and UID of
        /// B.
        /// </summary>
        public Int32 HWGRIDA { get; set; }
        public Int32 HWUIDA { get; set; }
        public Int32 HWGRIDB { get; set; }
        public Int32 HWUIDB { get; set; }
        public Int16 ProgrammedModeA { get; set; }
        public Int16 ProgrammedModeB { get; set; }
        public Int16 DeletedStatus { get; set; }
        #endregion

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // base.Read must come first, because the cylinder fields follow the base part in the
            // stream.
            base.Read(reader, version);

            PID = reader.ReadInteger();
            XBlock = reader.ReadInteger();
            CylName = reader.ReadString();
            SecondName = reader.ReadString();
            CylMark = reader.ReadString();
            AltCylMark = reader.ReadString();
            Colour = reader.ReadString();
            AdditionalInfo = reader.ReadString();
            CylTypeName = reader.ReadString();
            LockType = reader.ReadString();
            LengthA = reader.ReadString();
            LengthB = reader.ReadString();
            Qty = reader.ReadInteger();
            CLIQType = reader.ReadShort();
            DeviceType = reader.ReadShort();
            HWGRIDA = reader.ReadInteger();
            HWUIDA = reader.ReadInteger();
            HWGRIDB = reader.ReadInteger();
            HWUIDB = reader.ReadInteger();
            ProgrammedModeA = reader.ReadShort();
            ProgrammedModeB = reader.ReadShort();
            // DeletedStatus is the final field of a version 1.0 cylinder record.
            DeletedStatus = reader.ReadShort();
        }
    }
}
