/*
 * Maps rows of a backup reminder notification result set onto BackupReminderNotification objects.
 * GenerateFieldIndexes must run first: it looks up each column by name once and keeps its position
 * in the public fields. Read then fetches every value by those positions, so the indexes hold only
 * for result sets with the same column layout.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Types.Notifications;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Caches the column positions of a backup reminder notification result set so rows can be read by index.
    /// </summary>
    public class BackupReminderNotificationFieldIndexer : IDatabaseFieldIndexer
    {
        public int IDSystem = -1;
        public int ID = -1;
        public int ReminderDateTime = -1;
        public int Status = -1;

        public BackupReminderNotificationFieldIndexer() { }

        public bool IsInitialized
        {
            get
            {
                // Only IDSystem is tested, since GenerateFieldIndexes sets all four positions in
                // the same call.
                return this.IDSystem != -1;
            }
        }

        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            this.IDSystem = rows.GetFieldIndex("IDSystem");
            this.ID = rows.GetFieldIndex("ID");
            this.ReminderDateTime = rows.GetFieldIndex("ReminderDateTime");
            this.Status = rows.GetFieldIndex("Status");
        }

        public BackupReminderNotification Read(IDatabaseRows rows)
        {
            using (new ValidationsIgnorer())
            {
                BackupReminderNotification result = new BackupReminderNotification();
                result.IDSystem = rows.GetInteger(this.IDSystem);
                result.ID = rows.GetInteger(this.ID);
                result.ReminderDateTime = rows.GetDateTime(this.ReminderDateTime);
                // The stored byte is cast straight to the enum, and C# does not check that it
                // matches a defined status.
                result.Status = (NotificationStatus)rows.GetByte(this.Status);

                return result;
            }
        }
    }
}
