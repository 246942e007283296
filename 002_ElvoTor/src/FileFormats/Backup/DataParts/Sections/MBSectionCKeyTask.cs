/*
 * Stores one C-key task in a backup as a system id, a job id and a task mark. On export, the job
 * id is taken from the task's compound ID. On restore, a new CKeyTask is built from the owning
 * job's system id plus the stored job id and mark, then sent to the transceiver or to the demo
 * service.
 */
using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.DataParts.Base;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    public class MBSectionCKeyTask : Base.MBDataPart
    {
        public int IDSystem { get; set; }

        public int IDJob { get; set; }

        public int TaskMark { get; set; }

        /*
         * Constructor
         */
        public MBSectionCKeyTask()
        {
            this.IDSystem = 0;
            this.IDJob = 0;
            this.TaskMark = 0;
        }

        /*
         * Method
         */
        public void GetData(MBContext context, CKeyTask cKeyTask)
        {
            this.IDSystem = cKeyTask.IDSystem;
            // The task's ID is a compound key; only its IDJob part is kept.
            this.IDJob = cKeyTask.ID.IDJob;
            this.TaskMark = cKeyTask.TaskMark;
        }

        /*
         * Method
         */
        public void SaveData(MBContext context, Job job)
        {
            // The job argument supplies only the system id; IDJob is reused exactly as it was read
            // from the backup.
            var dataModel = new CKeyTask(job.IDSystem, this.IDJob, this.TaskMark);
            CKeyTasksTransceiver.CreateCKeyTask(dataModel);
        }

        /*
         * Method
         */
        public void SaveDemoData(MBContext context, Job job)
        {
            var dataModel = new CKeyTask(job.IDSystem, this.IDJob, this.TaskMark);
            // Demo counterpart of SaveData, with the same construction.
            CKeyTasksService.CreateCKeyTask(dataModel);
        }
    }
}
