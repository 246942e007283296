/*
 * Turns a cylinder into a flat backup record and back. GetData copies every field, casts enums to
 * int and splits each firmware version into major, minor and stamp. It also turns the C options
 * and list sizes of sides A and B into hexadecimal text. CreateCylinder reverses each step to
 * build a new Cylinder, which SaveData hands to the cylinders transceiver and SaveDemoData to the
 * cylinders service.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel;
using ElvoTor.DataModel.SubModel.Cylinders;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Jobs;
using System;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    /// <summary>
    /// Backup record for one cylinder with the CLIQ data of both sides; enums are held as integers,
    /// options and list sizes as hexadecimal text of the bytes the database keeps.
    /// </summary>
    public class MBSectionCylinder : MBDataPart
    {
        /// <summary>
        /// Every string starts empty rather than null, so a record that never went through GetData
        /// holds no null text.
        /// </summary>
        public MBSectionCylinder()
        {
            IDExternal = "";
            Name = "";
            SecondName = "";
            Marking = "";
            AltMarking = "";
            ArticleNumber = "";
            Color = "";
            LengthA = "";
            LengthB = "";
            LockType = "";
            Notes = "";
            COptionsA = "";
            COptionsB = "";
            ListSizesA = "";
            ListSizesB = "";
        }

        /// <summary>
        /// Kept from the source cylinder, but CreateCylinder ignores it and uses the idSystem
        /// argument instead, which lets the record be restored into another system.
        /// </summary>
        public int IDSystem { get; set; }
        public int ID { get; set; }
        public string IDExternal { get; set; }
        /// <summary>
        /// Restored as stored, without remapping, like the position, accesses index and other IDs
        /// of the record.
        /// </summary>
        public int IDCylinderGroup { get; set; }
        public int Position { get; set; }
        public int AccessesIndex { get; set; }
        public string Name { get; set; }
        public string SecondName { get; set; }
        public string Marking { get; set; }
        public string AltMarking { get; set; }
        public string ArticleNumber { get; set; }
        public string Color { get; set; }
        public string LengthA { get; set; }
        public string LengthB { get; set; }
        public string LockType { get; set; }
        public string Notes { get; set; }
        public int CylQuantity { get; set; }
        /// <summary>
        /// Type, Status and CreationMode hold enum values as int. CreateCylinder casts them back,
        /// and such a cast accepts any integer, even one that no member names.
        /// </summary>
        public int Type { get; set; }
        public int Status { get; set; }
        public int CreationMode { get; set; }
        public bool GroupSIDWrong { get; set; }
        public bool UpdateAccessesOnImport { get; set; }
        /// <summary>
        /// Copied without a cast in both directions, since the cylinder and the record hold it as
        /// the same byte.
        /// </summary>
        public byte ASICVersion { get; set; }
        /// <summary>
        /// CLIQFCode and the programmed modes of both sides go through int in the same way as the
        /// other enums.
        /// </summary>
        public int CLIQFCode { get; set; }
        public int BRISANIAGroupA { get; set; }
        public int BRISANIAGroupB { get; set; }
        public int CLIQGroupA { get; set; }
        public int CLIQGroupB { get; set; }
        public int CLIQUIDA { get; set; }
        public int CLIQUIDB { get; set; }
        public int ProgrammedModeA { get; set; }
        public int ProgrammedModeB { get; set; }
        /// <summary>
        /// Hexadecimal text of the bytes in CLIQAPICOptions.COptions for each side; CreateCylinder
        /// parses it back and passes the bytes to a new CLIQAPICOptions.
        /// </summary>
        public string COptionsA { get; set; }
        public string COptionsB { get; set; }
        /// <summary>
        /// Each firmware version is split into three ints so it can be stored as plain values. It
        /// is then rebuilt with the constructor that takes major, minor and stamp in that order.
        /// </summary>
        public int FirmwareVersionAMajor { get; set; }
        public int FirmwareVersionAMinor { get; set; }
        public int FirmwareVersionAStamp { get; set; }
        public int FirmwareVersionBMajor { get; set; }
        public int FirmwareVersionBMinor { get; set; }
        public int FirmwareVersionBStamp { get; set; }
        /// <summary>
        /// Hexadecimal text of CylinderListSizes.GetBytes for each side, read back through the
        /// CylinderListSizes constructor that takes bytes.
        /// </summary>
        public string ListSizesA { get; set; }
        public string ListSizesB { get; set; }
        /// <summary>
        /// Job status also travels as int and is cast back to JobElementStatus on restore.
        /// </summary>
        public int JobElementStatus { get; set; }
        public DateTime LastAuditTrailSavingDateTime { get; set; }

        /// <summary>
        /// Fills this record from a live cylinder. It dereferences COptionsA, COptionsB, both
        /// firmware versions and both list sizes, so none of them may be null on the cylinder.
        /// </summary>
        public void GetData(MBContext context, Cylinder cylinder)
        {
            IDSystem = cylinder.IDSystem;
            ID = cylinder.ID;
            IDExternal = cylinder.IDExternal;
            IDCylinderGroup = cylinder.IDCylinderGroup;
            Position = cylinder.Position;
            AccessesIndex = cylinder.AccessesIndex;
            Name = cylinder.Name;
            SecondName = cylinder.SecondName;
            Marking = cylinder.Marking;
            AltMarking = cylinder.AltMarking;
            ArticleNumber = cylinder.ArticleNumber;
            Color = cylinder.Color;
            LengthA = cylinder.LengthA;
            LengthB = cylinder.LengthB;
            LockType = cylinder.LockType;
            Notes = cylinder.Notes;
            CylQuantity = cylinder.CylQuantity;
            Type = (int)cylinder.Type;
            Status = (int)cylinder.Status;
            CreationMode = (int)cylinder.CreationMode;
            GroupSIDWrong = cylinder.GroupSIDWrong;
            UpdateAccessesOnImport = cylinder.UpdateAccessesOnImport;
            ASICVersion = cylinder.ASICVersion;
            CLIQFCode = (int)cylinder.CLIQFCode;
            BRISANIAGroupA = cylinder.BRISANIAGroupA;
            BRISANIAGroupB = cylinder.BRISANIAGroupB;
            CLIQGroupA = cylinder.CLIQGroupA;
            CLIQGroupB = cylinder.CLIQGroupB;
            CLIQUIDA = cylinder.CLIQUIDA;
            CLIQUIDB = cylinder.CLIQUIDB;
            ProgrammedModeA = (int)cylinder.ProgrammedModeA;
            ProgrammedModeB = (int)cylinder.ProgrammedModeB;
            COptionsA = HexadecimalUtils.ByteArrayToHexadecimal(cylinder.COptionsA.COptions);
            COptionsB = HexadecimalUtils.ByteArrayToHexadecimal(cylinder.COptionsB.COptions);
            FirmwareVersionAMajor = cylinder.FirmwareVersionA.Major;
            FirmwareVersionAMinor = cylinder.FirmwareVersionA.Minor;
            FirmwareVersionAStamp = cylinder.FirmwareVersionA.Stamp;
            FirmwareVersionBMajor = cylinder.FirmwareVersionB.Major;
            FirmwareVersionBMinor = cylinder.FirmwareVersionB.Minor;
            FirmwareVersionBStamp = cylinder.FirmwareVersionB.Stamp;
            ListSizesA = HexadecimalUtils.ByteArrayToHexadecimal(cylinder.ListSizesA.GetBytes());
            ListSizesB = HexadecimalUtils.ByteArrayToHexadecimal(cylinder.ListSizesB.GetBytes());
            JobElementStatus = (int)cylinder.JobElementStatus;
            LastAuditTrailSavingDateTime = cylinder.LastAuditTrailSavingDateTime;
        }

        /// <summary>
        /// Restores the cylinder with its backed-up ID under the target system.
        /// </summary>
        public void SaveData(MBContext context, int idSystem)
        {
            // Any exception from CreateCylinder, such as from the hexadecimal conversion, stops
            // the save before the transceiver is called.
            CylindersTransceiver.CreateCylinder(CreateCylinder(idSystem));
        }

        public void SaveDemoData(MBContext context, int idSystem)
        {
            // Builds the same cylinder as SaveData, but hands it to CylindersService instead of
            // straight to the transceiver.
            CylindersService.CreateCylinder(CreateCylinder(idSystem));
        }

        /// <summary>
        /// Builds a fresh Cylinder from the record. Every call makes new option, firmware and list
        /// size objects, so the returned cylinder shares nothing with this record but its immutable
        /// strings.
        /// </summary>
        private Cylinder CreateCylinder(int idSystem)
        {
            return new Cylinder
            {
                IDSystem = idSystem,
                ID = ID,
                IDExternal = IDExternal,
                IDCylinderGroup = IDCylinderGroup,
                Position = Position,
                AccessesIndex = AccessesIndex,
                Name = Name,
                SecondName = SecondName,
                Marking = Marking,
                AltMarking = AltMarking,
                ArticleNumber = ArticleNumber,
                Color = Color,
                LengthA = LengthA,
                LengthB = LengthB,
                LockType = LockType,
                Notes = Notes,
                CylQuantity = CylQuantity,
                Type = (CylinderType)Type,
                Status = (CylinderStatus)Status,
                CreationMode = (CylinderCreationMode)CreationMode,
                GroupSIDWrong = GroupSIDWrong,
                UpdateAccessesOnImport = UpdateAccessesOnImport,
                ASICVersion = ASICVersion,
                CLIQFCode = (CLIQAPIFCode)CLIQFCode,
                BRISANIAGroupA = BRISANIAGroupA,
                BRISANIAGroupB = BRISANIAGroupB,
                CLIQGroupA = CLIQGroupA,
                CLIQGroupB = CLIQGroupB,
                CLIQUIDA = CLIQUIDA,
                CLIQUIDB = CLIQUIDB,
                ProgrammedModeA = (CLIQAPIProgrammingMode)ProgrammedModeA,
                ProgrammedModeB = (CLIQAPIProgrammingMode)ProgrammedModeB,
                COptionsA = new CLIQAPICOptions(HexadecimalUtils.HexadecimalToByteArray(COptionsA)),
                COptionsB = new CLIQAPICOptions(HexadecimalUtils.HexadecimalToByteArray(COptionsB)),
                FirmwareVersionA = new FirmwareVersion(FirmwareVersionAMajor, FirmwareVersionAMinor, FirmwareVersionAStamp),
                FirmwareVersionB = new FirmwareVersion(FirmwareVersionBMajor, FirmwareVersionBMinor, FirmwareVersionBStamp),
                ListSizesA = new CylinderListSizes(HexadecimalUtils.HexadecimalToByteArray(ListSizesA)),
                ListSizesB = new CylinderListSizes(HexadecimalUtils.HexadecimalToByteArray(ListSizesB)),
                JobElementStatus = (JobElementStatus)JobElementStatus,
                LastAuditTrailSavingDateTime = LastAuditTrailSavingDateTime
            };
        }
    }
}
