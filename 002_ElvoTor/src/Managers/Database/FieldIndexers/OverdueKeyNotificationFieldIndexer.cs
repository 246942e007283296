/*
 * Looks up overdue-key notification column ordinals and reads one row into an
 * OverdueKeyNotification, using the usual order of GenerateFieldIndexes before Read.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Types.Notifications;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    public class OverdueKeyNotificationFieldIndexer : IDatabaseFieldIndexer
    {
        public int IDSystem = -1;
        public int ID = -1;
        public int KeyType = -1;
        public int IDKey = -1;
        public int Status = -1;

        public OverdueKeyNotificationFieldIndexer() { }

        public bool IsInitialized
        {
            get
            {
                return this.IDSystem != -1;
            }
        }

        public void GenerateFieldIndexes(ElvoTor.Managers.Database.Interfaces.IDatabaseRows rows)
        {
            this.IDSystem = rows.GetFieldIndex("IDSystem");
            this.ID = rows.GetFieldIndex("ID");
            this.KeyType = rows.GetFieldIndex("KeyType");
            this.IDKey = rows.GetFieldIndex("IDKey");
            this.Status = rows.GetFieldIndex("Status");
        }

        /// <summary>
        /// KeyType and IDKey are read first because they are constructor arguments. The remaining
        /// values are set by the object initializer after the constructor returns, all inside the
        /// ValidationsIgnorer scope.
        /// </summary>
        public OverdueKeyNotification Read(IDatabaseRows rows)
        {
            using (new ValidationsIgnorer())
            {
                // The key type is a raw byte cast to NotificationKeyType, so a value with no named
                // member is passed on unchanged.
                byte type = rows.GetByte(this.KeyType);
                int idkey = rows.GetInteger(this.IDKey);
                return new OverdueKeyNotification((NotificationKeyType)type, idkey)
                {
                    IDNotification = rows.GetInteger(this.ID),
                    IDSystem = rows.GetInteger(this.IDSystem),
                    Status = (ElvoTor.Types.Notifications.NotificationStatus)rows.GetByte(this.Status),
                };
            }
        }
    }
}
