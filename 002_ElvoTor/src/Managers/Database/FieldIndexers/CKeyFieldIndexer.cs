/*
 * Maps a result row onto a CKey object. GenerateFieldIndexes looks up all 23 column positions by
 * name once per result set, and Read reuses them for each row the caller moves to. Fields left at
 * -1 mean the lookup has not run or the column is missing, and reading them throws the wrapped
 * conversion exception. Byte columns are cast straight to their enums, and three separate integer
 * columns are combined into one firmware version.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel;
using ElvoTor.DataModel.SubModel.CKeys;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Types.CKeys;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Caches the column positions of a C-Key result set so rows can be read by index.
    /// </summary>
    public class CKeyFieldIndexer : IDatabaseFieldIndexer
    {
        /// <summary>
        /// The value -1 is the "not looked up" marker. IsInitialized tests only this first field.
        /// </summary>
        public int IDSystem = -1;
        public int ID = -1;
        public int Name = -1;
        public int Marking = -1;
        public int IDUser = -1;
        public int Type = -1;
        public int Status = -1;
        public int CLIQGroup = -1;
        public int CLIQUID = -1;
        public int ProgrammedMode = -1;
        public int Notes = -1;
        public int IDHandOut = -1;
        public int IDHandIn = -1;
        public int StatusChangedNotes = -1;
        public int IDExternal = -1;
        public int GroupSIDWrong = -1;
        public int TotalMemorySize = -1;
        public int UpgradeCylinderFirmwaresMode = -1;
        public int ASICVersion = -1;
        public int FirmwareVersionMajor = -1;
        public int FirmwareVersionMinor = -1;
        public int FirmwareVersionStamp = -1;
        public int ListSizes = -1;

        public CKeyFieldIndexer() { }

        public bool IsInitialized
        {
            get
            {
                return this.IDSystem != -1;
            }
        }

        /// <summary>
        /// Must be called with rows from a result set whose column names match these strings.
        /// Positions are not checked here, so a renamed column shows up only on the first Read.
        /// </summary>
        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            this.IDSystem = rows.GetFieldIndex("IDSystem");
            this.ID = rows.GetFieldIndex("ID");
            this.Name = rows.GetFieldIndex("Name");
            this.Marking = rows.GetFieldIndex("Marking");
            this.IDUser = rows.GetFieldIndex("IDUser");
            this.Type = rows.GetFieldIndex("Type");
            this.Status = rows.GetFieldIndex("Status");
            this.CLIQGroup = rows.GetFieldIndex("CLIQGroup");
            this.CLIQUID = rows.GetFieldIndex("CLIQUID");
            this.ProgrammedMode = rows.GetFieldIndex("ProgrammedMode");
            this.Notes = rows.GetFieldIndex("Notes");
            this.IDHandOut = rows.GetFieldIndex("IDHandOut");
            this.IDHandIn = rows.GetFieldIndex("IDHandIn");
            this.StatusChangedNotes = rows.GetFieldIndex("StatusChangedNotes");
            this.IDExternal = rows.GetFieldIndex("IDExternal");
            this.GroupSIDWrong = rows.GetFieldIndex("GroupSIDWrong");
            this.TotalMemorySize = rows.GetFieldIndex("TotalMemorySize");
            this.UpgradeCylinderFirmwaresMode = rows.GetFieldIndex("UpgradeCylinderFirmwaresMode");
            this.ASICVersion = rows.GetFieldIndex("ASICVersion");
            this.FirmwareVersionMajor = rows.GetFieldIndex("FirmwareVersionMajor");
            this.FirmwareVersionMinor = rows.GetFieldIndex("FirmwareVersionMinor");
            this.FirmwareVersionStamp = rows.GetFieldIndex("FirmwareVersionStamp");
            this.ListSizes = rows.GetFieldIndex("ListSizes");
        }

        /// <summary>
        /// Requires GenerateFieldIndexes to have run on a result set with the same columns.
        /// </summary>
        public CKey Read(IDatabaseRows rows)
        {
            // All assignments run inside a ValidationsIgnorer scope, which is disposed when the
            // block exits, including when an exception is thrown.
            using (new ValidationsIgnorer())
            {
                CKey result = new CKey();
                result.IDSystem = rows.GetInteger(this.IDSystem);
                result.ID = rows.GetInteger(this.ID);
                result.Name = rows.GetString(this.Name);
                result.Marking = rows.GetString(this.Marking);
                // A null IDUser, IDHandOut or IDHandIn reads as 0, because typed reads return
                // defaults for database nulls.
                result.IDUser = rows.GetInteger(this.IDUser);
                // These casts from byte to enum are not range-checked. A stored value with no
                // matching member is kept as an undefined enum value.
                result.Type = (CKeyType)rows.GetByte(this.Type);
                result.Status = (CKeyStatus)rows.GetByte(this.Status);
                result.CLIQGroup = rows.GetInteger(this.CLIQGroup);
                result.CLIQUID = rows.GetInteger(this.CLIQUID);
                result.ProgrammedMode = (CLIQAPIProgrammingMode)rows.GetByte(this.ProgrammedMode);
                // String columns read as null when the database value is null, so Notes,
                // StatusChangedNotes and IDExternal may be null.
                result.Notes = rows.GetString(this.Notes);
                result.IDHandOut = rows.GetInteger(this.IDHandOut);
                result.IDHandIn = rows.GetInteger(this.IDHandIn);
                result.StatusChangedNotes = rows.GetString(this.StatusChangedNotes);
                result.IDExternal = rows.GetString(this.IDExternal);
                // Null boolean columns read as false.
                result.GroupSIDWrong = rows.GetBoolean(this.GroupSIDWrong);
                result.TotalMemorySize = rows.GetInteger(this.TotalMemorySize);
                result.UpgradeCylinderFirmwaresMode = rows.GetBoolean(this.UpgradeCylinderFirmwaresMode);
                result.ASICVersion = rows.GetByte(this.ASICVersion);
                // ListSizes is built from the raw bytes. A null column passes null to the
                // CKeyListSizes constructor.
                result.ListSizes = new CKeyListSizes(rows.GetBytes(this.ListSizes));
                // Three integer columns make up one version. For example, stored values 2, 5 and
                // 17 produce FirmwareVersion(2, 5, 17), and null parts become 0.
                result.FirmwareVersion = new FirmwareVersion(rows.GetInteger(this.FirmwareVersionMajor), rows.GetInteger(this.FirmwareVersionMinor), rows.GetInteger(this.FirmwareVersionStamp));

                return result;
            }
        }
    }
}
