/*
 * Holds a task mark for a job within a system, with the job number doubling as the entity ID.
 */
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;

namespace ElvoTor.DataModel
{
    public class CKeyTask : Base.SystemIndexedEntity<CKeyTasks.CKeyTaskID>
    {
        private int _taskMark;

        public CKeyTask(int idSystem, int idJob, int taskMark) : base()
        {
            ID = new CKeyTasks.CKeyTaskID(idJob);
            IDSystem = idSystem;
            ID.IDJob = idJob;
            TaskMark = taskMark;
        }

        public int TaskMark
        {
            get { return _taskMark; }
            set
            {
                // Only a real change is reported through Changed, so setting the same value again
                // raises nothing.
                if (_taskMark == value) return;
                _taskMark = value;
                Changed(nameof(TaskMark));
            }
        }
    }
}
