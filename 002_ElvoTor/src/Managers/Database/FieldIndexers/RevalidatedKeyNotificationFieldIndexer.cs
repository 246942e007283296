/*
 * Looks up the column positions of a revalidated key notification result set once, then builds one
 * RevalidatedKeyNotification per current row from those positions. GenerateFieldIndexes must run
 * before Read, which reads only the row the rows object is on.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Types.Notifications;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Caches the column positions of a revalidated key notification result set so rows can be read by index.
    /// </summary>
    public class RevalidatedKeyNotificationFieldIndexer : IDatabaseFieldIndexer
    {
        /// <summary>
        /// -1 marks a position not yet generated, and it is also what GetFieldIndex returns for a
        /// missing column.
        /// </summary>
        public int IDSystem = -1;
        public int ID = -1;
        public int IDKey = -1;
        public int DateOfRevalidation = -1;
        public int Status = -1;

        public RevalidatedKeyNotificationFieldIndexer() { }

        public bool IsInitialized
        {
            get
            {
                // Only IDSystem is checked, so a result set lacking another column still reports
                // initialized, with that position left at -1.
                return this.IDSystem != -1;
            }
        }

        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            this.IDSystem = rows.GetFieldIndex("IDSystem");
            this.ID = rows.GetFieldIndex("ID");
            this.IDKey = rows.GetFieldIndex("IDKey");
            this.DateOfRevalidation = rows.GetFieldIndex("DateOfRevalidation");
            this.Status = rows.GetFieldIndex("Status");
        }

        /// <summary>
        /// Requires GenerateFieldIndexes to have run on a result set with the same columns.
        /// </summary>
        public RevalidatedKeyNotification Read(IDatabaseRows rows)
        {
            using (new ValidationsIgnorer())
            {
                RevalidatedKeyNotification result = new RevalidatedKeyNotification();
                result.IDSystem = rows.GetInteger(this.IDSystem);
                result.ID = rows.GetInteger(this.ID);
                result.IDKey = rows.GetInteger(this.IDKey);
                result.DateOfRevalidation = rows.GetDateTime(this.DateOfRevalidation);
                // Status is stored as a byte; a value outside NotificationStatus still casts
                // without error.
                result.Status = (NotificationStatus)rows.GetByte(this.Status);

                return result;
            }
        }
    }
}
