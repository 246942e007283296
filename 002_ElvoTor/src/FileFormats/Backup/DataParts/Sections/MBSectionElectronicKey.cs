/*
 * Turns an electronic key into a flat backup record and back. GetData copies each field, casts
 * enums to int, splits the firmware version into three ints and hands the schedule to the child
 * record that matches its type. CreateElectronicKey rebuilds a new ElectronicKey and lets the
 * child chosen by ScheduleMode restore the schedule onto it. SaveData passes the result to the
 * electronic keys transceiver, and SaveDemoData passes it to the electronic keys service.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Schedules;
using System;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    /// <summary>
    /// Backup record for one electronic key; enums are held as integers and the schedule in the
    /// child of its mode.
    /// </summary>
    public class MBSectionElectronicKey : MBDataPart
    {
        /// <summary>
        /// Both schedule children are created here, so GetData can fill either one without a null
        /// check, and a key without a schedule still carries two empty children.
        /// </summary>
        public MBSectionElectronicKey()
        {
            Name = "";
            Marking = "";
            AltMarking = "";
            StandardSchedule = new MBSectionStandardKeySchedule();
            AdvancedSchedule = new MBSectionAdvancedKeySchedule();
        }

        /// <summary>
        /// Stored from the key but not used on restore, where the idSystem argument takes its
        /// place.
        /// </summary>
        public int IDSystem { get; set; }
        public int ID { get; set; }
        public string Name { get; set; }
        public string Marking { get; set; }
        public string AltMarking { get; set; }
        /// <summary>
        /// The line, group, holder, hand-out and hand-in IDs are restored exactly as stored, with
        /// no remapping.
        /// </summary>
        public int IDKeyLine { get; set; }
        public int IDKeyGroup { get; set; }
        public int IDKeyHolder { get; set; }
        public int IDHandOut { get; set; }
        public int IDHandIn { get; set; }
        /// <summary>
        /// Status, DeviceType, ASICVersion, CLIQFCode, ProgrammedMode, JobElementStatus,
        /// ScheduleMode and ValidityMode hold enum values as int. The cast back accepts any
        /// integer, even one with no named member.
        /// </summary>
        public int Status { get; set; }
        public int DeviceType { get; set; }
        public int ASICVersion { get; set; }
        /// <summary>
        /// The firmware version is kept as three ints and rebuilt in the order major, minor, stamp.
        /// </summary>
        public int FirmwareVersionMajor { get; set; }
        public int FirmwareVersionMinor { get; set; }
        public int FirmwareVersionStamp { get; set; }
        public int CLIQFCode { get; set; }
        public int BRISANIAGroup { get; set; }
        public int CLIQGroup { get; set; }
        public int CLIQUID { get; set; }
        public int ProgrammedMode { get; set; }
        public int JobElementStatus { get; set; }
        public bool UseSchedule { get; set; }
        /// <summary>
        /// On restore, this value, not which child holds data, picks the schedule to rebuild; a
        /// mode other than Standard or Advanced rebuilds neither.
        /// </summary>
        public int ScheduleMode { get; set; }
        public int ScheduleMaxSize { get; set; }
        public MBSectionStandardKeySchedule StandardSchedule { get; set; }
        public MBSectionAdvancedKeySchedule AdvancedSchedule { get; set; }
        public int ValidityMode { get; set; }
        /// <summary>
        /// Nullable, so a missing start or end of validity stays null through the round trip, as do
        /// DSTSummer and DSTWinter.
        /// </summary>
        public DateTime? ValidityFrom { get; set; }
        public DateTime? ValidityTo { get; set; }
        public bool Revalidable { get; set; }
        /// <summary>
        /// EndRevalidation and the three last-update timestamps are non-nullable and copied
        /// unchanged in both directions.
        /// </summary>
        public DateTime EndRevalidation { get; set; }
        public bool AutomaticAT { get; set; }
        public DateTime? DSTSummer { get; set; }
        public DateTime? DSTWinter { get; set; }
        public DateTime LastDSTUpdate { get; set; }
        public DateTime LastRemoteUpdate { get; set; }
        public DateTime LastAuditTrailSavingDateTime { get; set; }

        public void GetData(MBContext context, ElectronicKey electronicKey)
        {
            IDSystem = electronicKey.IDSystem;
            ID = electronicKey.ID;
            Name = electronicKey.Name;
            Marking = electronicKey.Marking;
            AltMarking = electronicKey.AltMarking;
            IDKeyLine = electronicKey.IDKeyLine;
            IDKeyGroup = electronicKey.IDKeyGroup;
            IDKeyHolder = electronicKey.IDKeyHolder;
            IDHandOut = electronicKey.IDHandOut;
            IDHandIn = electronicKey.IDHandIn;
            Status = (int)electronicKey.Status;
            DeviceType = (int)electronicKey.DeviceType;
            ASICVersion = (int)electronicKey.ASICVersion;
            FirmwareVersionMajor = electronicKey.FirmwareVersion.Major;
            FirmwareVersionMinor = electronicKey.FirmwareVersion.Minor;
            FirmwareVersionStamp = electronicKey.FirmwareVersion.Stamp;
            CLIQFCode = (int)electronicKey.CLIQFCode;
            BRISANIAGroup = electronicKey.BRISANIAGroup;
            CLIQGroup = electronicKey.CLIQGroup;
            CLIQUID = electronicKey.CLIQUID;
            ProgrammedMode = (int)electronicKey.ProgrammedMode;
            JobElementStatus = (int)electronicKey.JobElementStatus;
            UseSchedule = electronicKey.UseSchedule;
            ScheduleMode = (int)electronicKey.ScheduleMode;
            ScheduleMaxSize = electronicKey.ScheduleMaxSize;
            // Only the child that matches the runtime type of ScheduleData is filled; if
            // ScheduleData is null or of another type, both children stay empty.
            if (electronicKey.ScheduleData is KeyStandardSchedule standardSchedule)
                StandardSchedule.GetData(context, standardSchedule);
            if (electronicKey.ScheduleData is KeyAdvancedSchedule advancedSchedule)
                AdvancedSchedule.GetData(context, advancedSchedule);
            ValidityMode = (int)electronicKey.ValidityMode;
            ValidityFrom = electronicKey.ValidityFrom;
            ValidityTo = electronicKey.ValidityTo;
            Revalidable = electronicKey.Revalidable;
            EndRevalidation = electronicKey.EndRevalidation;
            AutomaticAT = electronicKey.AutomaticAT;
            DSTSummer = electronicKey.DSTSummer;
            DSTWinter = electronicKey.DSTWinter;
            LastDSTUpdate = electronicKey.LastDSTUpdate;
            LastRemoteUpdate = electronicKey.LastRemoteUpdate;
            LastAuditTrailSavingDateTime = electronicKey.LastAuditTrailSavingDateTime;
        }

        /// <summary>
        /// Restores the key with its backed-up ID under the target system.
        /// </summary>
        public void SaveData(MBContext context, int idSystem)
        {
            // Any exception from CreateElectronicKey, including one from a schedule child, stops
            // the save before the transceiver is called.
            ElectronicKeysTransceiver.CreateElectronicKey(CreateElectronicKey(context, idSystem));
        }

        public void SaveDemoData(MBContext context, int idSystem)
        {
            // Builds the same key as SaveData, but hands it to ElectronicKeysService instead of
            // the transceiver.
            ElectronicKeysService.CreateElectronicKey(CreateElectronicKey(context, idSystem));
        }

        /// <summary>
        /// Builds a new ElectronicKey from the record under idSystem, then lets one schedule child
        /// work on that object before it is returned.
        /// </summary>
        private ElectronicKey CreateElectronicKey(MBContext context, int idSystem)
        {
            ElectronicKey electronicKey = new ElectronicKey
            {
                IDSystem = idSystem,
                ID = ID,
                Name = Name,
                Marking = Marking,
                AltMarking = AltMarking,
                IDKeyLine = IDKeyLine,
                IDKeyGroup = IDKeyGroup,
                IDKeyHolder = IDKeyHolder,
                IDHandOut = IDHandOut,
                IDHandIn = IDHandIn,
                Status = (KeyStatus)Status,
                DeviceType = (KeyDeviceType)DeviceType,
                ASICVersion = (ASIC)ASICVersion,
                FirmwareVersion = new FirmwareVersion(FirmwareVersionMajor, FirmwareVersionMinor, FirmwareVersionStamp),
                CLIQFCode = (CLIQAPIFCode)CLIQFCode,
                BRISANIAGroup = BRISANIAGroup,
                CLIQGroup = CLIQGroup,
                CLIQUID = CLIQUID,
                ProgrammedMode = (CLIQAPIProgrammingMode)ProgrammedMode,
                JobElementStatus = (JobElementStatus)JobElementStatus,
                UseSchedule = UseSchedule,
                ScheduleMode = (KeyScheduleMode)ScheduleMode,
                ScheduleMaxSize = ScheduleMaxSize,
                ValidityMode = (KeyValidityMode)ValidityMode,
                ValidityFrom = ValidityFrom,
                ValidityTo = ValidityTo,
                Revalidable = Revalidable,
                EndRevalidation = EndRevalidation,
                AutomaticAT = AutomaticAT,
                DSTSummer = DSTSummer,
                DSTWinter = DSTWinter,
                LastDSTUpdate = LastDSTUpdate,
                LastRemoteUpdate = LastRemoteUpdate,
                LastAuditTrailSavingDateTime = LastAuditTrailSavingDateTime
            };
            // Runs after the object initializer, so the child receives a key whose mode and other
            // fields are already set. For a Standard key, the AdvancedSchedule child is never
            // read, even if it holds data.
            if (electronicKey.ScheduleMode == KeyScheduleMode.Standard)
                StandardSchedule.SaveData(context, electronicKey);
            if (electronicKey.ScheduleMode == KeyScheduleMode.Advanced)
                AdvancedSchedule.SaveData(context, electronicKey);
            return electronicKey;
        }
    }
}
