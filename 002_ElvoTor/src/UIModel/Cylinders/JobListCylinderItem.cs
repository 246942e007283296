using ElvoTor.DataModel;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;

namespace ElvoTor.UIModel.Cylinders
{
    /// <summary>
    /// A job of the job list with the cylinder side and status it is summarized by.
    /// </summary>
    public class JobListCylinderItem
    {
        public JobListCylinderItem(Cylinder cylinder, LockchartAccessSide side, JobStatus jobStatus, Job job)
        {
            Cylinder = cylinder;
            Side = side;
            JobStatus = jobStatus;
            Job = job;
        }

        public Cylinder Cylinder { get; private set; }

        public LockchartAccessSide Side { get; private set; }

        public JobStatus JobStatus { get; private set; }

        public Job Job { get; private set; }
    }
}
