/*
 * Turns one row of the notification result set into a ControllerTaskReceivedNotification.
 * GenerateFieldIndexes must run first to replace the -1 defaults with column positions found by
 * name. Read then fetches the IDs, a date and two byte columns that it casts to the JobType and
 * NotificationStatus enums.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Notifications;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Caches the column positions of a controller task received notification result set so rows can be read by index.
    /// </summary>
    public class ControllerTaskReceivedNotificationFieldIndexer : IDatabaseFieldIndexer
    {
        public int IDSystem = -1;
        public int ID = -1;
        public int IDKey = -1;
        public int JobType = -1;
        public int DateOfExecution = -1;
        public int Status = -1;

        public ControllerTaskReceivedNotificationFieldIndexer() { }

        public bool IsInitialized
        {
            get
            {
                // Reflects only IDSystem; a result set lacking other columns can still report true
                // here.
                return this.IDSystem != -1;
            }
        }

        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            this.IDSystem = rows.GetFieldIndex("IDSystem");
            this.ID = rows.GetFieldIndex("ID");
            this.IDKey = rows.GetFieldIndex("IDKey");
            this.JobType = rows.GetFieldIndex("JobType");
            this.DateOfExecution = rows.GetFieldIndex("DateOfExecution");
            this.Status = rows.GetFieldIndex("Status");
        }

        /// <summary>
        /// Requires GenerateFieldIndexes to have run on a result set with the same columns.
        /// </summary>
        public ControllerTaskReceivedNotification Read(IDatabaseRows rows)
        {
            // The scope object is disposed when the block exits, on return or on exception.
            using (new ValidationsIgnorer())
            {
                ControllerTaskReceivedNotification result = new ControllerTaskReceivedNotification();
                result.IDSystem = rows.GetInteger(this.IDSystem);
                result.ID = rows.GetInteger(this.ID);
                result.IDKey = rows.GetInteger(this.IDKey);
                // The byte is cast to JobType without a range check, so an unknown code becomes an
                // undefined enum value and not an exception.
                result.JobType = (JobType)rows.GetByte(this.JobType);
                result.DateOfExecution = rows.GetDateTime(this.DateOfExecution);
                // Status is cast the same way, so unknown byte codes pass through unchecked.
                result.Status = (NotificationStatus)rows.GetByte(this.Status);

                return result;
            }
        }
    }
}
