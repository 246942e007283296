/*
 * Maps key audit trail rows to KeyAuditTrailItem objects. GenerateFieldIndexes caches the position
 * of each column by name, and Read uses those positions to fill one item per call. Each item holds
 * several IDs, a timestamp and two command bytes. GenerateFieldIndexes must run first, or every
 * index passed to rows is -1.
 */
using ElvoTor.DataModel.Lists.AuditTrailList;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Caches the column positions of a key audit trail result set so rows can be read by index.
    /// </summary>
    public class KeyAuditTrailItemFieldIndexer : IDatabaseFieldIndexer
    {
        public int IDSystem = -1;
        public int ID = -1;
        public int IDCKey = -1;
        public int IDElectronicKey = -1;
        public int IDCylinder = -1;
        public int IDRemotePD = -1;
        /// <summary>
        /// This int field is named DateTime, so inside this class DateTime refers to the column
        /// index, not the System.DateTime type.
        /// </summary>
        public int DateTime = -1;
        public int Command = -1;
        public int CommandResult = -1;

        public KeyAuditTrailItemFieldIndexer() { }

        public bool IsInitialized
        {
            get
            {
                // Only IDSystem is checked; the other eight indexes are not verified.
                return this.IDSystem != -1;
            }
        }

        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            this.IDSystem = rows.GetFieldIndex("IDSystem");
            this.ID = rows.GetFieldIndex("ID");
            this.IDCKey = rows.GetFieldIndex("IDCKey");
            this.IDElectronicKey = rows.GetFieldIndex("IDElectronicKey");
            this.IDCylinder = rows.GetFieldIndex("IDCylinder");
            this.IDRemotePD = rows.GetFieldIndex("IDRemotePD");
            this.DateTime = rows.GetFieldIndex("DateTime");
            this.Command = rows.GetFieldIndex("Command");
            this.CommandResult = rows.GetFieldIndex("CommandResult");
        }

        /// <summary>
        /// Requires GenerateFieldIndexes to have run on a result set with the same columns.
        /// </summary>
        public KeyAuditTrailItem Read(IDatabaseRows rows)
        {
            // The ignorer is disposed when the block exits, including through the return, so every
            // assignment below happens while it exists.
            using (new ValidationsIgnorer())
            {
                KeyAuditTrailItem result = new KeyAuditTrailItem();
                result.IDSystem = rows.GetInteger(this.IDSystem);
                result.ID = rows.GetInteger(this.ID);
                result.IDCKey = rows.GetInteger(this.IDCKey);
                result.IDElectronicKey = rows.GetInteger(this.IDElectronicKey);
                result.IDCylinder = rows.GetInteger(this.IDCylinder);
                result.IDRemotePD = rows.GetInteger(this.IDRemotePD);
                // this.DateTime is the int column index; the value that GetDateTime reads from
                // that column goes into the item's property of the same name.
                result.DateTime = rows.GetDateTime(this.DateTime);
                // Command and CommandResult are kept as raw bytes; unlike the other entities, no
                // enum cast is applied.
                result.Command = rows.GetByte(this.Command);
                result.CommandResult = rows.GetByte(this.CommandResult);

                return result;
            }
        }
    }
}
