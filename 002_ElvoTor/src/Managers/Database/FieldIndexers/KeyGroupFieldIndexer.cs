/*
 * Maps key group rows to KeyGroup objects. GenerateFieldIndexes looks up each of the 13 columns by
 * name once and keeps their positions in public int fields. Read then fills a KeyGroup from one
 * row using only those positions. Status and CLIQFCode are bytes converted to enums, GroupSIDWrong
 * is read as a boolean, and the rest are integers or strings. The cached positions are the only
 * shared state, so GenerateFieldIndexes must come before Read.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Types.Keys;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Caches the column positions of a key group result set so rows can be read by index.
    /// </summary>
    public class KeyGroupFieldIndexer : IDatabaseFieldIndexer
    {
        /// <summary>
        /// Each index starts at -1 until GenerateFieldIndexes resolves it from the column name.
        /// </summary>
        public int IDSystem = -1;
        public int ID = -1;
        public int IDExternal = -1;
        public int IDKeyLine = -1;
        public int GroupPosition = -1;
        public int Name = -1;
        public int Notes = -1;
        public int Status = -1;
        public int CLIQFCode = -1;
        public int BRISANIAGroup = -1;
        public int CLIQGroup = -1;
        public int GroupSIDWrong = -1;
        public int ElectronicKeyQty = -1;

        public KeyGroupFieldIndexer() { }

        public bool IsInitialized
        {
            get
            {
                // IDSystem alone decides this; other indexes may still be -1 while it reports
                // true.
                return this.IDSystem != -1;
            }
        }

        /// <summary>
        /// Every field is set independently, so a property added to Read also needs a field and a
        /// lookup here, or Read will pass -1.
        /// </summary>
        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            this.IDSystem = rows.GetFieldIndex("IDSystem");
            this.ID = rows.GetFieldIndex("ID");
            this.IDExternal = rows.GetFieldIndex("IDExternal");
            this.IDKeyLine = rows.GetFieldIndex("IDKeyLine");
            this.GroupPosition = rows.GetFieldIndex("GroupPosition");
            this.Name = rows.GetFieldIndex("Name");
            this.Notes = rows.GetFieldIndex("Notes");
            this.Status = rows.GetFieldIndex("Status");
            this.CLIQFCode = rows.GetFieldIndex("CLIQFCode");
            this.BRISANIAGroup = rows.GetFieldIndex("BRISANIAGroup");
            this.CLIQGroup = rows.GetFieldIndex("CLIQGroup");
            this.GroupSIDWrong = rows.GetFieldIndex("GroupSIDWrong");
            this.ElectronicKeyQty = rows.GetFieldIndex("ElectronicKeyQty");
        }

        /// <summary>
        /// Requires GenerateFieldIndexes to have run on a result set with the same columns.
        /// </summary>
        public KeyGroup Read(IDatabaseRows rows)
        {
            // All property assignments run inside the ignorer's lifetime; it is disposed when the
            // block exits, including on the return.
            using (new ValidationsIgnorer())
            {
                KeyGroup result = new KeyGroup();
                result.IDSystem = rows.GetInteger(this.IDSystem);
                result.ID = rows.GetInteger(this.ID);
                result.IDExternal = rows.GetString(this.IDExternal);
                result.IDKeyLine = rows.GetInteger(this.IDKeyLine);
                result.GroupPosition = rows.GetInteger(this.GroupPosition);
                result.Name = rows.GetString(this.Name);
                result.Notes = rows.GetString(this.Notes);
                // Status and CLIQFCode are byte casts with no range check, so unknown codes are
                // kept as their numbers. Status uses the same KeyStatus enum as ElectronicKey.
                result.Status = (KeyStatus)rows.GetByte(this.Status);
                result.CLIQFCode = (CLIQAPIFCode)rows.GetByte(this.CLIQFCode);
                result.BRISANIAGroup = rows.GetInteger(this.BRISANIAGroup);
                result.CLIQGroup = rows.GetInteger(this.CLIQGroup);
                // GroupSIDWrong is read with GetBoolean, the only boolean column of a key group.
                result.GroupSIDWrong = rows.GetBoolean(this.GroupSIDWrong);
                result.ElectronicKeyQty = rows.GetInteger(this.ElectronicKeyQty);

                return result;
            }
        }
    }
}
