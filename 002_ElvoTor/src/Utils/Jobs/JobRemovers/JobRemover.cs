using ElvoTor.DataModel;
using ElvoTor.Types.Jobs;

namespace ElvoTor.Utils.Jobs.JobRemovers
{
    /// <summary>
    /// Routes the cancellation of a job to the remover for its JobReason.
    /// </summary>
    public class JobRemover
    {
        /// <summary>
        /// Cancels a job of the cylinder transmission queue. A reason with no cylinder remover is
        /// left alone.
        /// </summary>
        public void RemoveCylinderJob(Job job)
        {
            switch (job.Reason)
            {
                case JobReason.AddElectronicKeyPermission:
                    new JobRemoverAddElectronicKeyPermission().RemoveJob(job);
                    break;

                case JobReason.RemoveElectronicKeyPermission:
                    new JobRemoverRemoveElectronicKeyPermission().RemoveJob(job);
                    break;

                case JobReason.AddKeyGroupPermission:
                    new JobRemoverAddKeyGroupPermission().RemoveJob(job);
                    break;

                case JobReason.RemoveKeyGroupPermission:
                    new JobRemoverRemoveKeyGroupPermission().RemoveJob(job);
                    break;

                case JobReason.Reprogramming:
                    new JobRemoverReprogramming().RemoveJob(job);
                    break;

                case JobReason.ReadAuditTrail:
                    new JobRemoverReadAuditTrail().RemoveJob(job);
                    break;

                case JobReason.SwitchAuditTrail:
                    new JobRemoverSwitchAuditTrail().RemoveJob(job);
                    break;

                case JobReason.SynchronizeCOptions:
                    new JobRemoverSyncCOptions().RemoveJob(job);
                    break;
            }
        }

        /// <summary>
        /// Cancels a job of an electronic key. A reason with no key remover is left alone.
        /// </summary>
        public void RemoveDynamicKeyJob(Job job)
        {
            switch (job.Reason)
            {
                case JobReason.SetCylinderPermissions:
                    new JobRemoverCylinderPermission().RemoveJob(job);
                    break;

                case JobReason.UpdateValidity:
                    new JobRemoverElectronicKeyValidity().RemoveJob(job);
                    break;

                case JobReason.UpdateSchedule:
                    new JobRemoverElectronicKeySchedule().RemoveJob(job);
                    break;

                case JobReason.ReadAuditTrail:
                    new JobRemoverElectronicKeyAuditTrail().RemoveJob(job);
                    break;
            }
        }
    }
}
