/*
 * Finds the positions of the IDSystem, ID, IDCKey and SessionDateTime columns of a result set
 * once, through GenerateFieldIndexes, and then turns the current row into a
 * CylinderFirmwareUpgradeSession by those positions in Read. GenerateFieldIndexes must run before
 * Read, since every position starts at -1.
 */
using ElvoTor.DataModel.CylinderFirmwareUpgrade;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Caches the column positions of a cylinder firmware upgrade session result set so rows can be read by index.
    /// </summary>
    public class CylinderFirmwareUpgradeSessionFieldIndexer : IDatabaseFieldIndexer
    {
        public int IDSystem = -1;
        public int ID = -1;
        public int IDCKey = -1;
        public int SessionDateTime = -1;

        public CylinderFirmwareUpgradeSessionFieldIndexer() { }

        public bool IsInitialized
        {
            get
            {
                // Only IDSystem is checked because all four positions are set together. A result
                // without an IDSystem column leaves it at -1, since GetFieldIndex returns -1 for a
                // missing field, so the indexer still counts as not initialized.
                return this.IDSystem != -1;
            }
        }

        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            this.IDSystem = rows.GetFieldIndex("IDSystem");
            this.ID = rows.GetFieldIndex("ID");
            this.IDCKey = rows.GetFieldIndex("IDCKey");
            this.SessionDateTime = rows.GetFieldIndex("SessionDateTime");
        }

        public CylinderFirmwareUpgradeSession Read(IDatabaseRows rows)
        {
            using (new ValidationsIgnorer())
            {
                CylinderFirmwareUpgradeSession result = new CylinderFirmwareUpgradeSession();
                result.IDSystem = rows.GetInteger(this.IDSystem);
                result.ID = rows.GetInteger(this.ID);
                result.IDCKey = rows.GetInteger(this.IDCKey);
                result.SessionDateTime = rows.GetDateTime(this.SessionDateTime);

                return result;
            }
        }
    }
}
