/*
 * Maps cylinder group rows to CylinderGroup objects in two steps. GenerateFieldIndexes looks up
 * each column by name once and stores its position in a public int field. Read then uses those
 * positions for every row, without repeating the name lookups. The fields are the only state the
 * two methods share, so GenerateFieldIndexes must run before the first Read.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Caches the column positions of a cylinder group result set so rows can be read by index.
    /// </summary>
    public class CylinderGroupFieldIndexer : IDatabaseFieldIndexer
    {
        /// <summary>
        /// Every index starts at -1 so an indexer that has not been through GenerateFieldIndexes
        /// can be told apart. IsInitialized checks only this field.
        /// </summary>
        public int IDSystem = -1;
        public int ID = -1;
        public int IDExternal = -1;
        public int Name = -1;
        public int CylinderQty = -1;
        public int Position = -1;
        public int Notes = -1;
        public int AccessesIndex = -1;

        public CylinderGroupFieldIndexer() { }

        public bool IsInitialized
        {
            get
            {
                // Only IDSystem is tested: if it holds any index other than -1, this returns true
                // even when other fields are still -1.
                return this.IDSystem != -1;
            }
        }

        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            this.IDSystem = rows.GetFieldIndex("IDSystem");
            this.ID = rows.GetFieldIndex("ID");
            this.IDExternal = rows.GetFieldIndex("IDExternal");
            this.Name = rows.GetFieldIndex("Name");
            this.CylinderQty = rows.GetFieldIndex("CylinderQty");
            this.Position = rows.GetFieldIndex("Position");
            this.Notes = rows.GetFieldIndex("Notes");
            this.AccessesIndex = rows.GetFieldIndex("AccessesIndex");
        }

        /// <summary>
        /// Requires GenerateFieldIndexes to have run on a result set with the same columns.
        /// </summary>
        public CylinderGroup Read(IDatabaseRows rows)
        {
            // The ignorer is created before the entity and disposed when the block exits,
            // including through the return, so every property set below happens while it is alive.
            using (new ValidationsIgnorer())
            {
                CylinderGroup result = new CylinderGroup();
                result.IDSystem = rows.GetInteger(this.IDSystem);
                result.ID = rows.GetInteger(this.ID);
                result.IDExternal = rows.GetString(this.IDExternal);
                result.Name = rows.GetString(this.Name);
                result.CylinderQty = rows.GetInteger(this.CylinderQty);
                result.Position = rows.GetInteger(this.Position);
                result.Notes = rows.GetString(this.Notes);
                result.AccessesIndex = rows.GetInteger(this.AccessesIndex);

                return result;
            }
        }
    }
}
