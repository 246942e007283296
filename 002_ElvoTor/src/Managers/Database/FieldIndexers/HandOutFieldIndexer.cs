/*
 * Looks up hand-out column ordinals by name and builds a HandOut from the current row. All twelve
 * ordinals start at -1, and IsInitialized only tests IDSystem, so a true result does not show that
 * the other columns resolved.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Types.HandOutIn;
using System.Text;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    public class HandOutFieldIndexer : IDatabaseFieldIndexer
    {
        public int IDSystem = -1;
        public int ID = -1;
        public int KeyType = -1;
        public int IDKey = -1;
        public int IDPerson = -1;
        public int PersonType = -1;
        public int IDUser = -1;
        public int HandOutDateTime = -1;
        public int HandInDateTime = -1;
        public int CreationDateTime = -1;
        public int HandOutText = -1;
        public int IDHandIn = -1;

        public HandOutFieldIndexer() { }

        public bool IsInitialized
        {
            get
            {
                return this.IDSystem != -1;
            }
        }

        /// <summary>
        /// Runs once per result set before any Read, and each ordinal is kept for reuse across
        /// rows.
        /// </summary>
        public void GenerateFieldIndexes(ElvoTor.Managers.Database.Interfaces.IDatabaseRows rows)
        {
            this.IDSystem = rows.GetFieldIndex("IDSystem");
            this.ID = rows.GetFieldIndex("ID");
            this.KeyType = rows.GetFieldIndex("KeyType");
            this.IDKey = rows.GetFieldIndex("IDKey");
            this.IDPerson = rows.GetFieldIndex("IDPerson");
            this.PersonType = rows.GetFieldIndex("PersonType");
            this.IDUser = rows.GetFieldIndex("IDUser");
            this.HandOutDateTime = rows.GetFieldIndex("HandOutDateTime");
            this.HandInDateTime = rows.GetFieldIndex("HandInDateTime");
            this.HandOutText = rows.GetFieldIndex("HandOutText");
            this.CreationDateTime = rows.GetFieldIndex("CreationDateTime");
            this.IDHandIn = rows.GetFieldIndex("IDHandIn");
        }

        /// <summary>
        /// KeyType and PersonType are stored as single bytes and cast straight to their enums, so a
        /// byte with no matching member still gives an enum value without error. The whole object
        /// is built inside the ValidationsIgnorer scope, which is disposed when the return leaves
        /// the block.
        /// </summary>
        public HandOut Read(IDatabaseRows rows)
        {
            using (new ValidationsIgnorer())
            {
                return new HandOut()
                {
                    IDSystem = rows.GetInteger(this.IDSystem), 
                    ID = rows.GetInteger(this.ID), 
                    KeyType = (ElvoTor.Types.HandOutIn.HandOutKeyType)rows.GetByte(this.KeyType), 
                    IDKey = rows.GetInteger(this.IDKey), 
                    IDPerson = rows.GetInteger(this.IDPerson), 
                    PersonType = (ElvoTor.Types.HandOutIn.HandOutPersonType)rows.GetByte(this.PersonType), 
                    IDUser = rows.GetInteger(this.IDUser), 
                    HandOutDateTime = rows.GetDateTime(this.HandOutDateTime), 
                    HandInDateTime = rows.GetDateTime(this.HandInDateTime), 
                    HandOutText = rows.GetString(this.HandOutText), 
                    CreationDateTime = rows.GetDateTime(this.CreationDateTime), 
                    IDHandIn = rows.GetInteger(this.IDHandIn), 
                };
            }
        }
    }
}
