/*
 * Turns one row of the cylinder result set into a Cylinder. GenerateFieldIndexes must run first,
 * replacing the -1 defaults with column positions looked up by name, and Read then fills a new
 * Cylinder for each call. Many settings come in pairs with A and B suffixes, one column per side,
 * and Read copies each side separately. Some properties are built from several columns or from raw
 * bytes: two firmware versions each from three integer columns, and C options and list sizes from
 * byte arrays passed to constructors. Byte codes are cast to enums without range checks.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel;
using ElvoTor.DataModel.SubModel.Cylinders;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Jobs;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Caches the column positions of a cylinder result set so rows can be read by index.
    /// </summary>
    public class CylinderFieldIndexer : IDatabaseFieldIndexer
    {
        /// <summary>
        /// IDSystem doubles as the marker IsInitialized tests; all positions start at -1.
        /// </summary>
        public int IDSystem = -1;
        public int ID = -1;
        public int IDExternal = -1;
        public int IDCylinderGroup = -1;
        public int Position = -1;
        public int AccessesIndex = -1;
        public int Name = -1;
        public int SecondName = -1;
        public int Marking = -1;
        public int AltMarking = -1;
        public int ArticleNumber = -1;
        public int Color = -1;
        public int LengthA = -1;
        public int LengthB = -1;
        public int LockType = -1;
        public int Notes = -1;
        public int CylQuantity = -1;
        public int Type = -1;
        public int Status = -1;
        public int CreationMode = -1;
        public int GroupSIDWrong = -1;
        public int UpdateAccessesOnImport = -1;
        public int ASICVersion = -1;
        public int CLIQFCode = -1;
        /// <summary>
        /// From here on most columns come as an A and B pair, one per side, and Read copies each
        /// side on its own.
        /// </summary>
        public int BRISANIAGroupA = -1;
        public int BRISANIAGroupB = -1;
        public int CLIQGroupA = -1;
        public int CLIQGroupB = -1;
        public int CLIQUIDA = -1;
        public int CLIQUIDB = -1;
        public int ProgrammedModeA = -1;
        public int ProgrammedModeB = -1;
        public int COptionsA = -1;
        public int COptionsB = -1;
        /// <summary>
        /// The firmware version of each side is stored as three integer columns, which Read joins
        /// into one FirmwareVersion per side.
        /// </summary>
        public int FirmwareVersionAMajor = -1;
        public int FirmwareVersionAMinor = -1;
        public int FirmwareVersionAStamp = -1;
        public int FirmwareVersionBMajor = -1;
        public int FirmwareVersionBMinor = -1;
        public int FirmwareVersionBStamp = -1;
        /// <summary>
        /// The list sizes are byte columns that Read wraps in CylinderListSizes objects.
        /// </summary>
        public int ListSizesA = -1;
        public int ListSizesB = -1;
        public int JobElementStatus = -1;
        public int LastAuditTrailSavingDateTime = -1;

        public CylinderFieldIndexer() { }

        public bool IsInitialized
        {
            get
            {
                // Only IDSystem is checked, so a missing column among the other forty-four is not
                // caught here.
                return this.IDSystem != -1;
            }
        }

        /// <summary>
        /// Looks up all forty-five columns by name and overwrites every cached position, so a
        /// second call realigns the indexer to a new result set.
        /// </summary>
        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            this.IDSystem = rows.GetFieldIndex("IDSystem");
            this.ID = rows.GetFieldIndex("ID");
            this.IDExternal = rows.GetFieldIndex("IDExternal");
            this.IDCylinderGroup = rows.GetFieldIndex("IDCylinderGroup");
            this.Position = rows.GetFieldIndex("Position");
            this.AccessesIndex = rows.GetFieldIndex("AccessesIndex");
            this.Name = rows.GetFieldIndex("Name");
            this.SecondName = rows.GetFieldIndex("SecondName");
            this.Marking = rows.GetFieldIndex("Marking");
            this.AltMarking = rows.GetFieldIndex("AltMarking");
            this.ArticleNumber = rows.GetFieldIndex("ArticleNumber");
            this.Color = rows.GetFieldIndex("Color");
            this.LengthA = rows.GetFieldIndex("LengthA");
            this.LengthB = rows.GetFieldIndex("LengthB");
            this.LockType = rows.GetFieldIndex("LockType");
            this.Notes = rows.GetFieldIndex("Notes");
            this.CylQuantity = rows.GetFieldIndex("CylQuantity");
            this.Type = rows.GetFieldIndex("Type");
            this.Status = rows.GetFieldIndex("Status");
            this.CreationMode = rows.GetFieldIndex("CreationMode");
            this.GroupSIDWrong = rows.GetFieldIndex("GroupSIDWrong");
            this.UpdateAccessesOnImport = rows.GetFieldIndex("UpdateAccessesOnImport");
            this.ASICVersion = rows.GetFieldIndex("ASICVersion");
            this.CLIQFCode = rows.GetFieldIndex("CLIQFCode");
            this.BRISANIAGroupA = rows.GetFieldIndex("BRISANIAGroupA");
            this.BRISANIAGroupB = rows.GetFieldIndex("BRISANIAGroupB");
            this.CLIQGroupA = rows.GetFieldIndex("CLIQGroupA");
            this.CLIQGroupB = rows.GetFieldIndex("CLIQGroupB");
            this.CLIQUIDA = rows.GetFieldIndex("CLIQUIDA");
            this.CLIQUIDB = rows.GetFieldIndex("CLIQUIDB");
            this.ProgrammedModeA = rows.GetFieldIndex("ProgrammedModeA");
            this.ProgrammedModeB = rows.GetFieldIndex("ProgrammedModeB");
            this.COptionsA = rows.GetFieldIndex("COptionsA");
            this.COptionsB = rows.GetFieldIndex("COptionsB");
            this.FirmwareVersionAMajor = rows.GetFieldIndex("FirmwareVersionAMajor");
            this.FirmwareVersionAMinor = rows.GetFieldIndex("FirmwareVersionAMinor");
            this.FirmwareVersionAStamp = rows.GetFieldIndex("FirmwareVersionAStamp");
            this.FirmwareVersionBMajor = rows.GetFieldIndex("FirmwareVersionBMajor");
            this.FirmwareVersionBMinor = rows.GetFieldIndex("FirmwareVersionBMinor");
            this.FirmwareVersionBStamp = rows.GetFieldIndex("FirmwareVersionBStamp");
            this.ListSizesA = rows.GetFieldIndex("ListSizesA");
            this.ListSizesB = rows.GetFieldIndex("ListSizesB");
            this.JobElementStatus = rows.GetFieldIndex("JobElementStatus");
            this.LastAuditTrailSavingDateTime = rows.GetFieldIndex("LastAuditTrailSavingDateTime");
        }

        /// <summary>
        /// Requires GenerateFieldIndexes to have run on a result set with the same columns.
        /// </summary>
        public Cylinder Read(IDatabaseRows rows)
        {
            // The scope is disposed when the block ends, including when a constructor or getter
            // throws partway through.
            using (new ValidationsIgnorer())
            {
                Cylinder result = new Cylinder();
                result.IDSystem = rows.GetInteger(this.IDSystem);
                result.ID = rows.GetInteger(this.ID);
                // IDExternal is read as text, unlike the integer ID just before it.
                result.IDExternal = rows.GetString(this.IDExternal);
                result.IDCylinderGroup = rows.GetInteger(this.IDCylinderGroup);
                result.Position = rows.GetInteger(this.Position);
                result.AccessesIndex = rows.GetInteger(this.AccessesIndex);
                result.Name = rows.GetString(this.Name);
                result.SecondName = rows.GetString(this.SecondName);
                result.Marking = rows.GetString(this.Marking);
                result.AltMarking = rows.GetString(this.AltMarking);
                result.ArticleNumber = rows.GetString(this.ArticleNumber);
                // Color, the lengths and the lock type are all read with GetString, so they stay
                // as text even where they look numeric.
                result.Color = rows.GetString(this.Color);
                result.LengthA = rows.GetString(this.LengthA);
                result.LengthB = rows.GetString(this.LengthB);
                result.LockType = rows.GetString(this.LockType);
                result.Notes = rows.GetString(this.Notes);
                result.CylQuantity = rows.GetInteger(this.CylQuantity);
                // Type, Status and CreationMode are byte codes cast straight to enums; a C# cast
                // does not check the value, so an unknown code becomes an undefined enum value.
                result.Type = (CylinderType)rows.GetByte(this.Type);
                result.Status = (CylinderStatus)rows.GetByte(this.Status);
                result.CreationMode = (CylinderCreationMode)rows.GetByte(this.CreationMode);
                result.GroupSIDWrong = rows.GetBoolean(this.GroupSIDWrong);
                result.UpdateAccessesOnImport = rows.GetBoolean(this.UpdateAccessesOnImport);
                result.ASICVersion = rows.GetByte(this.ASICVersion);
                // The F code and both programming modes are byte casts to CLIQ API enums, with the
                // same lack of range checking.
                result.CLIQFCode = (CLIQAPIFCode)rows.GetByte(this.CLIQFCode);
                result.BRISANIAGroupA = rows.GetInteger(this.BRISANIAGroupA);
                result.BRISANIAGroupB = rows.GetInteger(this.BRISANIAGroupB);
                result.CLIQGroupA = rows.GetInteger(this.CLIQGroupA);
                result.CLIQGroupB = rows.GetInteger(this.CLIQGroupB);
                result.CLIQUIDA = rows.GetInteger(this.CLIQUIDA);
                result.CLIQUIDB = rows.GetInteger(this.CLIQUIDB);
                result.ProgrammedModeA = (CLIQAPIProgrammingMode)rows.GetByte(this.ProgrammedModeA);
                result.ProgrammedModeB = (CLIQAPIProgrammingMode)rows.GetByte(this.ProgrammedModeB);
                // Each side's C options are built from that column's raw bytes through the
                // CLIQAPICOptions constructor, so a new object is created on every read.
                result.COptionsA = new CLIQAPICOptions(rows.GetBytes(this.COptionsA));
                result.COptionsB = new CLIQAPICOptions(rows.GetBytes(this.COptionsB));
                // List sizes per side are built the same way, by passing the column bytes to the
                // CylinderListSizes constructor.
                result.ListSizesA = new CylinderListSizes(rows.GetBytes(this.ListSizesA));
                result.ListSizesB = new CylinderListSizes(rows.GetBytes(this.ListSizesB));
                result.JobElementStatus = (JobElementStatus)rows.GetByte(this.JobElementStatus);
                result.LastAuditTrailSavingDateTime = rows.GetDateTime(this.LastAuditTrailSavingDateTime);
                // The three components are passed by position as major, minor and stamp, so
                // columns holding 2, 5 and 10 give new FirmwareVersion(2, 5, 10); swapping the
                // arguments would mix up the components.
                result.FirmwareVersionA = new FirmwareVersion(rows.GetInteger(this.FirmwareVersionAMajor), rows.GetInteger(this.FirmwareVersionAMinor), rows.GetInteger(this.FirmwareVersionAStamp));
                result.FirmwareVersionB = new FirmwareVersion(rows.GetInteger(this.FirmwareVersionBMajor), rows.GetInteger(this.FirmwareVersionBMinor), rows.GetInteger(this.FirmwareVersionBStamp));

                return result;
            }
        }
    }
}
