/*
 * Turns one row of the cylinder audit trail result set into a CylinderAuditTrailItem.
 * GenerateFieldIndexes finds each column by name and caches its position, and Read uses those
 * positions to fill a new item for each call. Unlike the other indexers here, Command,
 * CommandResult and CylinderSide stay as raw bytes and are not cast to enums. Read depends on
 * GenerateFieldIndexes having run first, since every index starts at -1.
 */
using ElvoTor.DataModel.Lists.AuditTrailList;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Caches the column positions of a cylinder audit trail result set so rows can be read by index.
    /// </summary>
    public class CylinderAuditTrailItemFieldIndexer : IDatabaseFieldIndexer
    {
        public int IDSystem = -1;
        public int ID = -1;
        public int IDCylinder = -1;
        public int IDCKey = -1;
        public int IDElectronicKey = -1;
        public int IDKeyHolder = -1;
        /// <summary>
        /// This int field is the position of the DateTime column; Read refers to it through this,
        /// which keeps it apart from the item's DateTime property.
        /// </summary>
        public int DateTime = -1;
        public int Command = -1;
        public int CommandResult = -1;
        public int CylinderSide = -1;

        public CylinderAuditTrailItemFieldIndexer() { }

        public bool IsInitialized
        {
            get
            {
                // Tests IDSystem alone, so it says nothing about whether the other nine columns
                // were found.
                return this.IDSystem != -1;
            }
        }

        /// <summary>
        /// Each call replaces all ten cached positions, so the indexer follows the column order of
        /// the latest result set it was given.
        /// </summary>
        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            this.IDSystem = rows.GetFieldIndex("IDSystem");
            this.ID = rows.GetFieldIndex("ID");
            this.IDCylinder = rows.GetFieldIndex("IDCylinder");
            this.IDCKey = rows.GetFieldIndex("IDCKey");
            this.IDElectronicKey = rows.GetFieldIndex("IDElectronicKey");
            this.IDKeyHolder = rows.GetFieldIndex("IDKeyHolder");
            this.DateTime = rows.GetFieldIndex("DateTime");
            this.Command = rows.GetFieldIndex("Command");
            this.CommandResult = rows.GetFieldIndex("CommandResult");
            this.CylinderSide = rows.GetFieldIndex("CylinderSide");
        }

        /// <summary>
        /// Requires GenerateFieldIndexes to have run on a result set with the same columns.
        /// </summary>
        public CylinderAuditTrailItem Read(IDatabaseRows rows)
        {
            // The scope lasts only while the item is filled and is disposed on return or on
            // exception.
            using (new ValidationsIgnorer())
            {
                CylinderAuditTrailItem result = new CylinderAuditTrailItem();
                result.IDSystem = rows.GetInteger(this.IDSystem);
                result.ID = rows.GetInteger(this.ID);
                result.IDCylinder = rows.GetInteger(this.IDCylinder);
                result.IDCKey = rows.GetInteger(this.IDCKey);
                result.IDElectronicKey = rows.GetInteger(this.IDElectronicKey);
                result.IDKeyHolder = rows.GetInteger(this.IDKeyHolder);
                result.DateTime = rows.GetDateTime(this.DateTime);
                // These three values are kept as plain bytes, so any byte value is accepted and no
                // enum meaning is attached here.
                result.Command = rows.GetByte(this.Command);
                result.CommandResult = rows.GetByte(this.CommandResult);
                result.CylinderSide = rows.GetByte(this.CylinderSide);

                return result;
            }
        }
    }
}
