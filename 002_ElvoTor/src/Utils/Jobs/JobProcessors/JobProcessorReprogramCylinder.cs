using ElvoTor.DataModel;

namespace ElvoTor.Utils.Jobs.JobProcessors
{
    /// <summary>
    /// A reprogramming job rewrites the cylinder's lists from the stored data, so nothing is left
    /// to store once it has run.
    /// </summary>
    public class JobProcessorReprogramCylinder : JobProcessorBase
    {
        public bool ProcessJob(Job job, int numTotalJobs)
        {
            return true;
        }
    }
}
