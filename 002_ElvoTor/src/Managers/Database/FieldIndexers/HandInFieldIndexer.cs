/*
 * Looks up the hand-in column ordinals by name and reads one row into a HandIn. As with the other
 * indexers, GenerateFieldIndexes runs on the row set first and Read then runs once per row.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Types.HandOutIn;
using System.Text;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    public class HandInFieldIndexer : IDatabaseFieldIndexer
    {
        public int IDSystem = -1;
        public int ID = -1;
        public int IDHandOut = -1;
        public int CreationDateTime = -1;
        public int HandInText = -1;

        public HandInFieldIndexer() { }

        public bool IsInitialized
        {
            get
            {
                return this.IDSystem != -1;
            }
        }

        /// <summary>
        /// Names are looked up once per result set so that Read can fetch every row's values by
        /// ordinal, and the order of these assignments does not matter.
        /// </summary>
        public void GenerateFieldIndexes(ElvoTor.Managers.Database.Interfaces.IDatabaseRows rows)
        {
            this.IDSystem = rows.GetFieldIndex("IDSystem");
            this.ID = rows.GetFieldIndex("ID");
            this.IDHandOut = rows.GetFieldIndex("IDHandOut");
            this.HandInText = rows.GetFieldIndex("HandInText");
            this.CreationDateTime = rows.GetFieldIndex("CreationDateTime");
        }

        public HandIn Read(IDatabaseRows rows)
        {
            // The HandIn and its initializer run while a ValidationsIgnorer is alive, and the
            // using statement disposes it when the return leaves the block, even if a getter
            // throws.
            using (new ValidationsIgnorer())
            {
                return new HandIn()
                {
                    IDSystem = rows.GetInteger(this.IDSystem),
                    ID = rows.GetInteger(this.ID),
                    IDHandOut = rows.GetInteger(this.IDHandOut),
                    HandInText = rows.GetString(this.HandInText),
                    CreationDateTime = rows.GetDateTime(this.CreationDateTime)
                };
            }
        }
    }
}
