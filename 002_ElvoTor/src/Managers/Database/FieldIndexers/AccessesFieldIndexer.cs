/*
 * Maps a result row of access records onto an Accesses object. GenerateFieldIndexes looks up each
 * column position once per result set, and Read then uses those cached positions for every row. A
 * position of -1 marks a lookup that has not run or a column that was not found.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Types.Accesses;
using System.Linq;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Caches the column positions of a accesses result set so rows can be read by index.
    /// </summary>
    public class AccessesFieldIndexer : IDatabaseFieldIndexer
    {
        /// <summary>
        /// Only IDSystem is checked by IsInitialized, so the other positions are assumed to have
        /// been set in the same GenerateFieldIndexes call.
        /// </summary>
        public int IDSystem = -1;
        public int KeyType = -1;
        public int IDKey = -1;
        public int FirstIndex = -1;
        public int AccessesData = -1;

        public AccessesFieldIndexer() { }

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
            this.KeyType = rows.GetFieldIndex("KeyType");
            this.IDKey = rows.GetFieldIndex("IDKey");
            this.FirstIndex = rows.GetFieldIndex("FirstIndex");
            this.AccessesData = rows.GetFieldIndex("AccessesData");
        }

        /// <summary>
        /// Requires GenerateFieldIndexes to have run on a result set with the same columns.
        /// </summary>
        public Accesses Read(IDatabaseRows rows)
        {
            // The properties are assigned inside a ValidationsIgnorer scope. The scope is disposed
            // when the block ends, even if a read throws.
            using (new ValidationsIgnorer())
            {
                Accesses result = new Accesses();
                // The composite ID combines the KeyType byte, cast to the enum without a range
                // check, and the integer IDKey.
                result.ID = new AccessesID((AccessesKeyType)rows.GetByte(this.KeyType), rows.GetInteger(this.IDKey));
                // Each stored byte becomes one AccessType element, so a 4-byte column yields a
                // 4-entry array.
                result.AccessesData = rows.GetBytes(this.AccessesData).Select(b => (AccessType)b).ToArray();
                result.IDSystem = rows.GetInteger(this.IDSystem);
                result.FirstIndex = rows.GetInteger(this.FirstIndex);

                return result;
            }
        }
    }
}
