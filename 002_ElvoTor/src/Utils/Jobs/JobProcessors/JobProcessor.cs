/*
 * Dispatches a job to the processor class that matches its reason, building a new processor
 * instance on every call and returning that processor's boolean result unchanged.
 */
using ElvoTor.DataModel;
using ElvoTor.Context;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Services.Interfaces;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Types.Lockchart;
using ElvoTor.Types.Jobs;

namespace ElvoTor.Utils.Jobs.JobProcessors
{
    public class JobProcessor
	{


		public JobProcessor()
		{
		}


        /// <summary>
        /// Only the key and key-group permission processors and the reprogramming processor receive
        /// numTotalJobs; the audit-trail, audit-switch and COptions processors get the job alone.
        /// </summary>
        public bool ProcessJob(Job job, int numTotalJobs)
        {
            switch (job.Reason)
            {
                case JobReason.AddElectronicKeyPermission:
                    return new JobProcessorAddKeyPermission().ProcessJob(job, numTotalJobs);

                case JobReason.RemoveElectronicKeyPermission:
                    return new JobProcessorRemoveKeyPermission().ProcessJob(job, numTotalJobs);

                case JobReason.AddKeyGroupPermission:
                    return new JobProcessorAddKeyGroupPermission().ProcessJob(job, numTotalJobs);

                case JobReason.RemoveKeyGroupPermission:
                    return new JobProcessorRemoveKeyGroupPermission().ProcessJob(job, numTotalJobs);

                case JobReason.ReadAuditTrail:
                    return new JobProcessorReadCylinderAuditTrail().ProcessJob(job);

                case JobReason.SwitchAuditTrail:
                    return new JobProcessorSwitchAuditTrail().ProcessJob(job);

                case JobReason.SynchronizeCOptions:
                    return new JobProcessorSynchronizeCOptions().ProcessJob(job);

                case JobReason.Reprogramming:
                    return new JobProcessorReprogramCylinder().ProcessJob(job, numTotalJobs);

            }

            // Any reason without a case above reaches this line, so such a job is reported as not
            // processed and no processor runs.
            return false;
        }

    }
}
