/*
 * Builds MechanicalKey objects from database rows by reading columns at positions that are looked
 * up once rather than by name for every row. GenerateFieldIndexes asks IDatabaseRows for the
 * position of each named column and stores it in the matching public int field. Read then takes
 * each value at its stored position and casts the two byte columns to enums. Every position starts
 * at -1, and IsInitialized checks only IDSystem. This lets a caller such as
 * SQLServerDatabaseCommand.ExecuteQuery look the columns up on the first result set and reuse the
 * positions for later ones.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Types.Keys;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Caches the column positions of a mechanical key result set so rows can be read by index.
    /// </summary>
    public class MechanicalKeyFieldIndexer : IDatabaseFieldIndexer
    {
        /// <summary>
        /// -1 means the position has not been looked up yet, and IDSystem also serves as the flag
        /// that IsInitialized reads.
        /// </summary>
        public int IDSystem = -1;
        public int ID = -1;
        public int IDExternal = -1;
        public int IDKeyLine = -1;
        public int Name = -1;
        public int Marking = -1;
        public int AltMarking = -1;
        public int IDKeyHolder = -1;
        public int Notes = -1;
        public int CreationMode = -1;
        public int Status = -1;
        public int IDHandOut = -1;
        public int IDHandIn = -1;
        public int StatusChangedNotes = -1;

        public MechanicalKeyFieldIndexer() { }

        public bool IsInitialized
        {
            get
            {
                // Only IDSystem is tested, because GenerateFieldIndexes sets every field in the
                // same call.
                return this.IDSystem != -1;
            }
        }

        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            this.IDSystem = rows.GetFieldIndex("IDSystem");
            this.ID = rows.GetFieldIndex("ID");
            this.IDExternal = rows.GetFieldIndex("IDExternal");
            this.IDKeyLine = rows.GetFieldIndex("IDKeyLine");
            this.Name = rows.GetFieldIndex("Name");
            this.Marking = rows.GetFieldIndex("Marking");
            this.AltMarking = rows.GetFieldIndex("AltMarking");
            this.IDKeyHolder = rows.GetFieldIndex("IDKeyHolder");
            this.Notes = rows.GetFieldIndex("Notes");
            this.CreationMode = rows.GetFieldIndex("CreationMode");
            this.Status = rows.GetFieldIndex("Status");
            this.IDHandOut = rows.GetFieldIndex("IDHandOut");
            this.IDHandIn = rows.GetFieldIndex("IDHandIn");
            this.StatusChangedNotes = rows.GetFieldIndex("StatusChangedNotes");
        }

        /// <summary>
        /// Requires GenerateFieldIndexes to have run on a result set with the same columns.
        /// </summary>
        public MechanicalKey Read(IDatabaseRows rows)
        {
            // The key is built inside the ValidationsIgnorer scope, which is disposed when the
            // block exits, even if a read throws.
            using (new ValidationsIgnorer())
            {
                MechanicalKey result = new MechanicalKey();
                result.IDSystem = rows.GetInteger(this.IDSystem);
                result.ID = rows.GetInteger(this.ID);
                result.IDExternal = rows.GetString(this.IDExternal);
                result.IDKeyLine = rows.GetInteger(this.IDKeyLine);
                result.Name = rows.GetString(this.Name);
                result.Marking = rows.GetString(this.Marking);
                result.AltMarking = rows.GetString(this.AltMarking);
                result.IDKeyHolder = rows.GetInteger(this.IDKeyHolder);
                result.Notes = rows.GetString(this.Notes);
                // The byte is cast to KeyCreationMode without a range check, so a stored value
                // with no matching member still gives an enum value.
                result.CreationMode = (KeyCreationMode)rows.GetByte(this.CreationMode);
                result.Status = (KeyStatus)rows.GetByte(this.Status);
                result.IDHandOut = rows.GetInteger(this.IDHandOut);
                result.IDHandIn = rows.GetInteger(this.IDHandIn);
                result.StatusChangedNotes = rows.GetString(this.StatusChangedNotes);

                return result;
            }
        }
    }
}
