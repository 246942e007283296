/*
 * Maps key line rows to KeyLine objects. GenerateFieldIndexes stores the position of each of the
 * 12 columns, found by name, in a public int field, and Read uses those positions to fill one
 * KeyLine per call. CreationMode and Status are byte columns cast to enums; the others are plain
 * integers and strings. The fields are the only state the two methods share, so
 * GenerateFieldIndexes must run first on a result set with these columns.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Types.Keys;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Caches the column positions of a key line result set so rows can be read by index.
    /// </summary>
    public class KeyLineFieldIndexer : IDatabaseFieldIndexer
    {
        /// <summary>
        /// -1 means the column has not been resolved; IsInitialized looks only at this field.
        /// </summary>
        public int IDSystem = -1;
        public int ID = -1;
        public int IDExternal = -1;
        public int Name = -1;
        public int Marking = -1;
        public int AltMarking = -1;
        public int Notes = -1;
        public int CreationMode = -1;
        public int MechanicalKeyQty = -1;
        public int KeyGroupQty = -1;
        public int Status = -1;
        public int LinePosition = -1;

        public KeyLineFieldIndexer() { }

        public bool IsInitialized
        {
            get
            {
                // True once IDSystem holds any index other than -1, regardless of the other eleven
                // fields.
                return this.IDSystem != -1;
            }
        }

        /// <summary>
        /// Calling this again overwrites every index, so the indexer follows a new result set's
        /// column order.
        /// </summary>
        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            this.IDSystem = rows.GetFieldIndex("IDSystem");
            this.ID = rows.GetFieldIndex("ID");
            this.IDExternal = rows.GetFieldIndex("IDExternal");
            this.Name = rows.GetFieldIndex("Name");
            this.Marking = rows.GetFieldIndex("Marking");
            this.AltMarking = rows.GetFieldIndex("AltMarking");
            this.Notes = rows.GetFieldIndex("Notes");
            this.CreationMode = rows.GetFieldIndex("CreationMode");
            this.MechanicalKeyQty = rows.GetFieldIndex("MechanicalKeyQty");
            this.KeyGroupQty = rows.GetFieldIndex("KeyGroupQty");
            this.Status = rows.GetFieldIndex("Status");
            this.LinePosition = rows.GetFieldIndex("LinePosition");
        }

        /// <summary>
        /// Requires GenerateFieldIndexes to have run on a result set with the same columns.
        /// </summary>
        public KeyLine Read(IDatabaseRows rows)
        {
            // The ignorer is disposed when the block exits, including through the return, so every
            // assignment below happens while it is alive.
            using (new ValidationsIgnorer())
            {
                KeyLine result = new KeyLine();
                result.IDSystem = rows.GetInteger(this.IDSystem);
                result.ID = rows.GetInteger(this.ID);
                result.IDExternal = rows.GetString(this.IDExternal);
                result.Name = rows.GetString(this.Name);
                result.Marking = rows.GetString(this.Marking);
                result.AltMarking = rows.GetString(this.AltMarking);
                result.Notes = rows.GetString(this.Notes);
                // The byte is cast to KeyCreationMode without a range check; an undefined code is
                // kept as its number.
                result.CreationMode = (KeyCreationMode)rows.GetByte(this.CreationMode);
                result.MechanicalKeyQty = rows.GetInteger(this.MechanicalKeyQty);
                result.KeyGroupQty = rows.GetInteger(this.KeyGroupQty);
                // Status uses the same KeyStatus cast as key groups and electronic keys.
                result.Status = (KeyStatus)rows.GetByte(this.Status);
                result.LinePosition = rows.GetInteger(this.LinePosition);

                return result;
            }
        }
    }
}
