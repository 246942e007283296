namespace ElvoTor.RemoteController.DataModel
{
    // Information about the update to a job. The job status is the most common.
    public class ControllerJobStatusInformation
    {
        public ControllerJobStatusInformation()
        {
                // Zero ID with status None is the unset value before the actual job is assigned.
                IDJob = 0;
                Status = ControllerJobStatus.None;
            }

        /// <summary>
        /// Pairs the ID of an existing job with its new status.
        /// </summary>
        public ControllerJobStatusInformation(int idJob, ControllerJobStatus status)
        {
            IDJob = idJob;
            Status = status;
        }

        public int IDJob { get; set; } // Reference to the job

        public ControllerJobStatus Status { get; set; } // Status of the job
    }
}
