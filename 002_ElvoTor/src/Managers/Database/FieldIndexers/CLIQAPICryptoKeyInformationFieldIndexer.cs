/*
 * Maps rows of a key result set onto CLIQAPICryptoKeyInformation objects. GenerateFieldIndexes
 * stores the position of each column, found by name, and Read fetches the values by those
 * positions. Unlike the indexers that build data model objects, this one sets the properties
 * without a ValidationsIgnorer.
 */
using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.Security;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Caches the column positions of a database encryption key result set so rows can be read by
    /// index.
    /// </summary>
    public class CLIQAPICryptoKeyInformationFieldIndexer : IDatabaseFieldIndexer
    {
        public int IDSystemKey = -1;
        public int IDFile = -1;
        public int Key = -1;

        public CLIQAPICryptoKeyInformationFieldIndexer() { }

        public bool IsInitialized
        {
            get
            {
                // Fields start at -1 until GenerateFieldIndexes runs, and all three are set
                // together, so checking IDSystemKey alone is enough.
                return this.IDSystemKey != -1;
            }
        }

        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            this.IDSystemKey = rows.GetFieldIndex("IDSystemKey");
            this.IDFile = rows.GetFieldIndex("IDFile");
            this.Key = rows.GetFieldIndex("Key");
        }

        public CLIQAPICryptoKeyInformation Read(IDatabaseRows rows)
        {
            CLIQAPICryptoKeyInformation result = new CLIQAPICryptoKeyInformation();
            result.IDSystemKey = rows.GetInteger(this.IDSystemKey);
            result.IDFile = rows.GetInteger(this.IDFile);
            // The key column's bytes are wrapped in a ProtectedBytes before they reach the result.
            result.Key = new ProtectedBytes(rows.GetBytes(this.Key));

            return result;
        }
    }
}
