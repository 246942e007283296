using System.Collections.Generic;

namespace ElvoTor.RemoteController.DataModel
{
    // Contains the IDs of the jobs to delete
    public class ControllerJobsToDeleteInformation
    {
        public ControllerJobsToDeleteInformation()
        {
                // Starts with an empty list, so an unfilled request holds zero IDs.
                IDJobs = new List<int>();
            }

        public ControllerJobsToDeleteInformation(List<int> idJobs)
        {
            // This empty list is replaced straight away; IDJobs ends up holding the caller's list,
            // or null if the caller passed null.
            IDJobs = new List<int>();
            IDJobs = idJobs;
        }

        public List<int> IDJobs { get; set; } // List of ID jobs
    }
}
