/*
 * Finds the column positions of an overdue visitor notification result set once, through
 * GenerateFieldIndexes, and then reads the current row into an OverdueVisitorNotification by them
 * in Read, which needs those positions set first.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Types.Notifications;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Caches the column positions of a overdue visitor notification result set so rows can be read by index.
    /// </summary>
    public class OverdueVisitorNotificationFieldIndexer : IDatabaseFieldIndexer
    {
        public int IDSystem = -1;
        public int ID = -1;
        public int IDPerson = -1;
        public int Status = -1;

        public OverdueVisitorNotificationFieldIndexer() { }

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
            this.ID = rows.GetFieldIndex("ID");
            this.IDPerson = rows.GetFieldIndex("IDPerson");
            this.Status = rows.GetFieldIndex("Status");
        }

        public OverdueVisitorNotification Read(IDatabaseRows rows)
        {
            using (new ValidationsIgnorer())
            {
                OverdueVisitorNotification result = new OverdueVisitorNotification();
                result.IDSystem = rows.GetInteger(this.IDSystem);
                // The IDs are crossed: the row's ID column becomes IDNotification, and its
                // IDPerson column becomes the result's ID.
                result.IDNotification = rows.GetInteger(this.ID);
                result.ID = rows.GetInteger(this.IDPerson);
                // The stored byte is cast straight to NotificationStatus, so a byte with no named
                // value still casts, without an error.
                result.Status = (NotificationStatus)rows.GetByte(this.Status);

                return result;
            }
        }
    }
}
