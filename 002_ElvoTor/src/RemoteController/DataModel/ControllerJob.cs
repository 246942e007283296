using System;
using ElvoTor.DataModel;
using ElvoTor.Types.Jobs;

namespace ElvoTor.RemoteController.DataModel
{
    // Contain information regarding the job. For jobs related to i-button/electronic key, the AACode, MKS, FCode, GR and UID must be populated.
    public class ControllerJob
    {
        // Default constructor
        public ControllerJob()
        {
                IDJob = 0;
                JobType = JobType.None;
                // JobReason is set here only; the parameterised and notification constructors
                // leave it at the enum's default value.
                JobReason = JobReason.None;
                // A zero AACode marks a job that is not tied to an i-button or electronic key.
                AACode = 0;
                MKS = "";
                FCode = 0;
                GR = 0;
                UID = 0;
                ExtraData = "";
                Status = ControllerJobStatus.None;
                TransactionID = "";
                ExecutedDateTime = null;
                // ImportedDateTime stays null in every constructor, so it can only be filled in
                // through its setter.
                ImportedDateTime = null;
                HasAuditTrails = false;
                LinkedJobs = "";
                ResultData = "";
            RemoteCommandData = "";
        }

        // Constructor with parameters
        public ControllerJob(int idJob, JobType jobType, byte aaCode, string mks, byte fCode, int group, int uid, string extraData,
                   ControllerJobStatus status, string transactionID, DateTime? executedDateTime, bool hasAuditTrails, string linkedJobs, string resultData,
                   string remoteCommandData)
        {
            IDJob = idJob;
            JobType = jobType;
            AACode = aaCode;
            MKS = mks;
            FCode = fCode;
            GR = group;
            UID = uid;
            ExtraData = extraData;
            Status = status;
            TransactionID = transactionID;
            ExecutedDateTime = executedDateTime;
            HasAuditTrails = hasAuditTrails;
            LinkedJobs = linkedJobs;
            ResultData = resultData;
            RemoteCommandData = remoteCommandData;
        }

        // Converts a notification (received from the controller) into a job.
        public ControllerJob(ControllerTaskReceivedNotification notification)
        {
            // The key is looked up using the notification's IDSystem and IDKey; GR and UID come
            // from that key, so the key must exist before this line reads its CLIQGroup.
            ElectronicKey key = new Utils.LazyFinders.ElectronicKeyLazyFinder().Get(notification.IDSystem, notification.IDKey);
            // IDJob is 0 because a job built from a notification has no ID assigned by the PC
            // software.
            IDJob = 0;
            JobType = notification.JobType;
            // AACode, MKS and FCode stay unset; only GR and UID are taken from the key.
            AACode = 0;
            MKS = "";
            FCode = 0;
            GR =  key.CLIQGroup;
            UID = key.CLIQUID;
            ExtraData = "";
            Status = ControllerJobStatus.None;
            TransactionID = "";
            // Execution time comes straight from the notification, with its DateTimeKind kept as
            // it was received.
            ExecutedDateTime =  notification.DateOfExecution;
            HasAuditTrails =  false;
            LinkedJobs = "";
            ResultData = "";
            RemoteCommandData = "";
        }
        public int IDJob { get; set; } // ID given originally by PC Software
        public JobType JobType { get; set; } // Describe the type of job
        public JobReason JobReason { get; set; } // Describe the reason of the job
        public byte AACode { get; set; } // 0 for non i-button/key related jobs
        public string MKS { get; set; } // ''
        public byte FCode { get; set; } // ''
        public int GR { get; set; } // ''
        public int UID { get; set; } // ''
        public string ExtraData { get; set; } // Reason of job in its latin text version (for non-English language only)
        public ControllerJobStatus Status { get; set; } // The Job Status
        public string TransactionID { get; set; } // The Transaction ID
        public DateTime? ExecutedDateTime { get; set; } // The datetime is a UTC Unspecified
        public DateTime? ImportedDateTime { get; set; } // The datetime is a UTC Unspecified
        public bool HasAuditTrails { get; set; } //  Indicates if there are audit trails for this job
        public string LinkedJobs { get; set; } // Indicates which jobs where combined into this job
        public string ResultData { get; set; } // Contain specific data for this job (generated at the controller). For instance, it will contain the carid spare key information
        public string RemoteCommandData { get; set; } // Contain the remote command of the job
    }
}
