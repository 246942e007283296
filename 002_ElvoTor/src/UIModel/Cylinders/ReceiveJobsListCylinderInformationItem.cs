using ElvoTor.DataModel;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;

namespace ElvoTor.UIModel.Cylinders
{
    /// <summary>
    /// The jobs received from a C-Key for one cylinder side: how many, how many were not executed
    /// or not completed, and the overall result.
    /// </summary>
    public class ReceiveJobsListCylinderInformationItem
    {
        public ReceiveJobsListCylinderInformationItem(Cylinder cylinder, LockchartAccessSide cylinderSide, JobResult jobResult, int jobQty, int notExecuted, int notCompleted)
        {
            Cylinder = cylinder;
            CylinderSide = cylinderSide;
            JobResult = jobResult;
            JobQty = jobQty;
            NotExecuted = notExecuted;
            NotCompleted = notCompleted;
        }

        public Cylinder Cylinder { get; private set; }

        public LockchartAccessSide CylinderSide { get; private set; }

        public JobResult JobResult { get; set; }

        public int JobQty { get; set; }

        public int NotExecuted { get; set; }

        public int NotCompleted { get; set; }
    }
}
