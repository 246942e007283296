/*
 * Turns backwards-storage rows into BackwardsStorageDocument objects by looking up column ordinals
 * once and then reading each row by ordinal. GenerateFieldIndexes must run before Read, because
 * every index starts at -1 and IsInitialized only checks that IDSystem is no longer -1.
 */
using ElvoTor.Managers.BackwardsStorage.DataModel;
using ElvoTor.Managers.BackwardsStorage.Types;
using ElvoTor.Managers.Database.Interfaces;
using System.Text;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    public class BackwardsStorageFieldIndexer : IDatabaseFieldIndexer
    {
        /// <summary>
        /// -1 marks an unresolved ordinal, and for LastDocumentType Read also treats -1 as a column
        /// the result set does not have.
        /// </summary>
        public int IDSystem = -1;
        public int DocumentType = -1;
        public int Data = -1;
        public int LastDocumentType = -1;
        public int LastData = -1;

        public BackwardsStorageFieldIndexer() { }

        public bool IsInitialized
        {
            get
            {
                return this.IDSystem != -1;
            }
        }

        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            this.IDSystem = rows.GetFieldIndex("IDSystem");
            this.DocumentType = rows.GetFieldIndex("DocumentType");
            this.Data = rows.GetFieldIndex("Data");
            this.LastDocumentType = rows.GetFieldIndex("LastDocumentType");
            this.LastData = rows.GetFieldIndex("LastData");
        }

        public BackwardsStorageDocument Read(IDatabaseRows rows)
        {
            int idsystem = rows.GetInteger(this.IDSystem);
            BackwardsStorageDocumentType doctype = (BackwardsStorageDocumentType)rows.GetByte(this.DocumentType);
            byte[] data = rows.GetBytes(Data);

            // The previous type and payload default to the current ones, so a result set without
            // LastDocumentType gives identical last and current values that share one array.
            BackwardsStorageDocumentType lastdoctype = doctype;
            byte[] lastdata = data;
            // Only LastDocumentType is tested, so LastData is read whenever that column has
            // resolved.
            if (this.LastDocumentType != -1)
            {
                lastdoctype = (BackwardsStorageDocumentType)rows.GetByte(this.LastDocumentType);
                lastdata = rows.GetBytes(this.LastData);
            }
            return new BackwardsStorageDocument(idsystem,doctype,data,lastdoctype,lastdata);
        }
    }
}
