/*
 * Maps job rows to Job objects. GenerateFieldIndexes resolves each of the 17 column names to a
 * position once, and Read then builds a Job from one row using only those cached positions. Read
 * converts several byte columns into job and lockchart enums and keeps three binary columns as
 * byte arrays. It also keeps the linked jobs column as a string, without interpreting it.
 * GenerateFieldIndexes must run first on a result set with these columns.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Caches the column positions of a job result set so rows can be read by index.
    /// </summary>
    public class JobFieldIndexer : IDatabaseFieldIndexer
    {
        /// <summary>
        /// -1 marks an index GenerateFieldIndexes has not resolved yet.
        /// </summary>
        public int IDSystem = -1;
        public int ID = -1;
        public int Type = -1;
        public int Status = -1;
        public int Reason = -1;
        public int CreationDateTime = -1;
        public int IDCKey = -1;
        public int ElementType = -1;
        public int IDElement = -1;
        public int IDAuxElement = -1;
        public int CylinderSide = -1;
        public int ExtraData = -1;
        public int HasAuditTrails = -1;
        public int JobKey = -1;
        public int RemoteCommandData = -1;
        public int LinkedJobs = -1;
        public int TaskQty = -1;

        public JobFieldIndexer() { }

        public bool IsInitialized
        {
            get
            {
                // Only IDSystem is tested, so this can report true while other indexes are still
                // -1.
                return this.IDSystem != -1;
            }
        }

        /// <summary>
        /// Every field is overwritten, so calling this again re-targets the indexer to a result set
        /// whose column order differs.
        /// </summary>
        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            this.IDSystem = rows.GetFieldIndex("IDSystem");
            this.ID = rows.GetFieldIndex("ID");
            this.Type = rows.GetFieldIndex("Type");
            this.Status = rows.GetFieldIndex("Status");
            this.Reason = rows.GetFieldIndex("Reason");
            this.CreationDateTime = rows.GetFieldIndex("CreationDateTime");
            this.IDCKey = rows.GetFieldIndex("IDCKey");
            this.ElementType = rows.GetFieldIndex("ElementType");
            this.IDElement = rows.GetFieldIndex("IDElement");
            this.IDAuxElement = rows.GetFieldIndex("IDAuxElement");
            this.CylinderSide = rows.GetFieldIndex("CylinderSide");
            this.ExtraData = rows.GetFieldIndex("ExtraData");
            this.HasAuditTrails = rows.GetFieldIndex("HasAuditTrails");
            this.JobKey = rows.GetFieldIndex("JobKey");
            this.RemoteCommandData = rows.GetFieldIndex("RemoteCommandData");
            this.LinkedJobs = rows.GetFieldIndex("LinkedJobs");
            this.TaskQty = rows.GetFieldIndex("TaskQty");
        }

        /// <summary>
        /// Requires GenerateFieldIndexes to have run on a result set with the same columns.
        /// </summary>
        public Job Read(IDatabaseRows rows)
        {
            // All assignments happen while the ignorer is alive; it is disposed when the block
            // exits, including through the return.
            using (new ValidationsIgnorer())
            {
                Job result = new Job();
                result.IDSystem = rows.GetInteger(this.IDSystem);
                result.ID = rows.GetInteger(this.ID);
                // Type, Status, Reason and ElementType are bytes cast straight to their enums.
                // Values the enum does not define are kept as their numbers.
                result.Type = (JobType)rows.GetByte(this.Type);
                result.Status = (JobStatus)rows.GetByte(this.Status);
                result.Reason = (JobReason)rows.GetByte(this.Reason);
                result.CreationDateTime = rows.GetDateTime(this.CreationDateTime);
                result.IDCKey = rows.GetInteger(this.IDCKey);
                result.ElementType = (JobElement)rows.GetByte(this.ElementType);
                result.IDElement = rows.GetInteger(this.IDElement);
                result.IDAuxElement = rows.GetInteger(this.IDAuxElement);
                // CylinderSide uses the same LockchartAccessSide enum that the access change event
                // uses for ChangedSide.
                result.CylinderSide = (LockchartAccessSide)rows.GetByte(this.CylinderSide);
                // ExtraData, JobKey and RemoteCommandData receive whatever GetBytes returns. No
                // parsing or length check is done here.
                result.ExtraData = rows.GetBytes(this.ExtraData);
                result.HasAuditTrails = rows.GetBoolean(this.HasAuditTrails);
                result.JobKey = rows.GetBytes(this.JobKey);
                result.RemoteCommandData = rows.GetBytes(this.RemoteCommandData);
                // LinkedJobs is kept as the stored string; Read does not split or resolve it into
                // jobs.
                result.LinkedJobs = rows.GetString(this.LinkedJobs);
                result.TaskQty = rows.GetInteger(this.TaskQty);

                return result;
            }
        }
    }
}
