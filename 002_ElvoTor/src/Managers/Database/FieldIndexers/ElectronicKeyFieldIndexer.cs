/*
 * Maps electronic key rows to ElectronicKey objects; this is the widest of these mappings.
 * GenerateFieldIndexes resolves all 37 column names to positions once per result set, and Read
 * then turns a row into a key using only those cached positions. Besides plain integers and
 * strings, Read converts byte columns into enums, parses the raw schedule bytes according to the
 * schedule mode, keeps some date columns nullable and combines three integer columns into one
 * FirmwareVersion. The cached positions are the only state, so GenerateFieldIndexes must first run
 * on a result set with these columns.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Transceivers.DatabaseTransceivers;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Schedules;
using System;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Caches the column positions of a electronic key result set so rows can be read by index.
    /// </summary>
    public class ElectronicKeyFieldIndexer : IDatabaseFieldIndexer
    {
        /// <summary>
        /// -1 means not yet resolved. GenerateFieldIndexes overwrites every field, so calling it
        /// again on another result set re-targets the same indexer to that set's column order.
        /// </summary>
        public int IDSystem = -1;
        public int ID = -1;
        public int Name = -1;
        public int Marking = -1;
        public int AltMarking = -1;
        public int IDKeyLine = -1;
        public int IDKeyGroup = -1;
        public int IDKeyHolder = -1;
        public int IDHandOut = -1;
        public int IDHandIn = -1;
        public int Status = -1;
        public int DeviceType = -1;
        public int ASICVersion = -1;
        public int FirmwareVersionMajor = -1;
        public int FirmwareVersionMinor = -1;
        public int FirmwareVersionStamp = -1;
        public int CLIQFCode = -1;
        public int BRISANIAGroup = -1;
        public int CLIQGroup = -1;
        public int CLIQUID = -1;
        public int ProgrammedMode = -1;
        public int JobElementStatus = -1;
        public int UseSchedule = -1;
        public int ScheduleMode = -1;
        public int ScheduleData = -1;
        public int ScheduleMaxSize = -1;
        public int ValidityMode = -1;
        public int ValidityFrom = -1;
        public int ValidityTo = -1;
        public int Revalidable = -1;
        public int EndRevalidation = -1;
        public int AutomaticAT = -1;
        public int DSTSummer = -1;
        public int DSTWinter = -1;
        public int LastDSTUpdate = -1;
        public int LastRemoteUpdate = -1;
        public int LastAuditTrailSavingDateTime = -1;

        public ElectronicKeyFieldIndexer() { }

        public bool IsInitialized
        {
            get
            {
                // Only IDSystem decides this, so a partly filled indexer whose IDSystem is set
                // still reports true.
                return this.IDSystem != -1;
            }
        }

        /// <summary>
        /// Each field is set on its own from its column name. A property added to Read needs both a
        /// new field and a line here; otherwise Read passes the initial -1 as the column index.
        /// </summary>
        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            this.IDSystem = rows.GetFieldIndex("IDSystem");
            this.ID = rows.GetFieldIndex("ID");
            this.Name = rows.GetFieldIndex("Name");
            this.Marking = rows.GetFieldIndex("Marking");
            this.AltMarking = rows.GetFieldIndex("AltMarking");
            this.IDKeyLine = rows.GetFieldIndex("IDKeyLine");
            this.IDKeyGroup = rows.GetFieldIndex("IDKeyGroup");
            this.IDKeyHolder = rows.GetFieldIndex("IDKeyHolder");
            this.IDHandOut = rows.GetFieldIndex("IDHandOut");
            this.IDHandIn = rows.GetFieldIndex("IDHandIn");
            this.Status = rows.GetFieldIndex("Status");
            this.DeviceType = rows.GetFieldIndex("DeviceType");
            this.ASICVersion = rows.GetFieldIndex("ASICVersion");
            // The three firmware parts are resolved separately here but are only used together, at
            // the end of Read.
            this.FirmwareVersionMajor = rows.GetFieldIndex("FirmwareVersionMajor");
            this.FirmwareVersionMinor = rows.GetFieldIndex("FirmwareVersionMinor");
            this.FirmwareVersionStamp = rows.GetFieldIndex("FirmwareVersionStamp");
            this.CLIQFCode = rows.GetFieldIndex("CLIQFCode");
            this.BRISANIAGroup = rows.GetFieldIndex("BRISANIAGroup");
            this.CLIQGroup = rows.GetFieldIndex("CLIQGroup");
            this.CLIQUID = rows.GetFieldIndex("CLIQUID");
            this.ProgrammedMode = rows.GetFieldIndex("ProgrammedMode");
            this.JobElementStatus = rows.GetFieldIndex("JobElementStatus");
            this.UseSchedule = rows.GetFieldIndex("UseSchedule");
            this.ScheduleMode = rows.GetFieldIndex("ScheduleMode");
            this.ScheduleData = rows.GetFieldIndex("ScheduleData");
            this.ScheduleMaxSize = rows.GetFieldIndex("ScheduleMaxSize");
            this.ValidityMode = rows.GetFieldIndex("ValidityMode");
            this.ValidityFrom = rows.GetFieldIndex("ValidityFrom");
            this.ValidityTo = rows.GetFieldIndex("ValidityTo");
            this.Revalidable = rows.GetFieldIndex("Revalidable");
            this.EndRevalidation = rows.GetFieldIndex("EndRevalidation");
            this.AutomaticAT = rows.GetFieldIndex("AutomaticAT");
            this.DSTSummer = rows.GetFieldIndex("DSTSummer");
            this.DSTWinter = rows.GetFieldIndex("DSTWinter");
            this.LastDSTUpdate = rows.GetFieldIndex("LastDSTUpdate");
            this.LastRemoteUpdate = rows.GetFieldIndex("LastRemoteUpdate");
            this.LastAuditTrailSavingDateTime = rows.GetFieldIndex("LastAuditTrailSavingDateTime");
        }

        /// <summary>
        /// Requires GenerateFieldIndexes to have run on a result set with the same columns.
        /// </summary>
        public ElectronicKey Read(IDatabaseRows rows)
        {
            // Everything assigned below runs while the ignorer is alive; it is disposed when the
            // block exits, including on the return.
            using (new ValidationsIgnorer())
            {
                ElectronicKey result = new ElectronicKey();
                result.IDSystem = rows.GetInteger(this.IDSystem);
                result.ID = rows.GetInteger(this.ID);
                result.Name = rows.GetString(this.Name);
                result.Marking = rows.GetString(this.Marking);
                result.AltMarking = rows.GetString(this.AltMarking);
                result.IDKeyLine = rows.GetInteger(this.IDKeyLine);
                result.IDKeyGroup = rows.GetInteger(this.IDKeyGroup);
                result.IDKeyHolder = rows.GetInteger(this.IDKeyHolder);
                result.IDHandOut = rows.GetInteger(this.IDHandOut);
                result.IDHandIn = rows.GetInteger(this.IDHandIn);
                // The byte is cast straight to the enum. C# does not check that the value is a
                // defined member, so an unknown code is kept as its numeric value. The same holds
                // for every enum cast below.
                result.Status = (KeyStatus)rows.GetByte(this.Status);
                result.DeviceType = (KeyDeviceType)rows.GetByte(this.DeviceType);
                result.ASICVersion = (ASIC)rows.GetByte(this.ASICVersion);
                result.CLIQFCode = (CLIQAPIFCode)rows.GetByte(this.CLIQFCode);
                result.BRISANIAGroup = rows.GetInteger(this.BRISANIAGroup);
                result.CLIQGroup = rows.GetInteger(this.CLIQGroup);
                result.CLIQUID = rows.GetInteger(this.CLIQUID);
                result.ProgrammedMode = (CLIQAPIProgrammingMode)rows.GetByte(this.ProgrammedMode);
                result.JobElementStatus = (JobElementStatus)rows.GetByte(this.JobElementStatus);
                result.UseSchedule = rows.GetBoolean(this.UseSchedule);
                // ScheduleMode must be assigned before the next line, because RawToData receives
                // result.ScheduleMode to decide how to read the raw schedule bytes. Moving this
                // below would parse with whatever value the new key held beforehand.
                result.ScheduleMode = (KeyScheduleMode)rows.GetByte(this.ScheduleMode);
                result.ScheduleData = ScheduleDataParser.RawToData(result.ScheduleMode, rows.GetBytes(this.ScheduleData));
                result.ScheduleMaxSize = rows.GetInteger(this.ScheduleMaxSize);
                result.ValidityMode = (KeyValidityMode)rows.GetByte(this.ValidityMode);
                // GetObject followed by 'as DateTime?' yields null for any value that is not a
                // DateTime, such as a database null, so the validity bounds may be absent.
                // EndRevalidation and the Last... columns use GetDateTime instead and end up as
                // non-nullable DateTime values.
                result.ValidityFrom = rows.GetObject(this.ValidityFrom) as DateTime?;
                result.ValidityTo = rows.GetObject(this.ValidityTo) as DateTime?;
                result.Revalidable = rows.GetBoolean(this.Revalidable);
                result.EndRevalidation = rows.GetDateTime(this.EndRevalidation);
                result.AutomaticAT = rows.GetBoolean(this.AutomaticAT);
                // The DST dates follow the same nullable pattern as the validity bounds.
                result.DSTSummer = rows.GetObject(this.DSTSummer) as DateTime?;
                result.DSTWinter = rows.GetObject(this.DSTWinter) as DateTime?;
                result.LastDSTUpdate = rows.GetDateTime(this.LastDSTUpdate);
                result.LastRemoteUpdate = rows.GetDateTime(this.LastRemoteUpdate);
                result.LastAuditTrailSavingDateTime = rows.GetDateTime(this.LastAuditTrailSavingDateTime);
                // FirmwareVersion is built from three columns in major, minor, stamp order; for
                // example, values 2, 5 and 17 become FirmwareVersion(2, 5, 17).
                result.FirmwareVersion = new FirmwareVersion(rows.GetInteger(this.FirmwareVersionMajor), rows.GetInteger(this.FirmwareVersionMinor), rows.GetInteger(this.FirmwareVersionStamp));

                return result;
            }
        }
    }
}
