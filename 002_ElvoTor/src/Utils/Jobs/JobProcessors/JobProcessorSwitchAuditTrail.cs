/*
 * Records on the cylinder the option bytes that an audit-trail switch wrote to one of its sides.
 * The enable flag comes from the job's extra data. Saving is handed to
 * JobProcessorSynchronizeCOptions.SetCOptions, which replaces that side's options and updates the
 * cylinder through ICylindersService.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.AuditTrails;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Utils.Jobs.JobProcessors
{
    /// <summary>
    /// Stores the audit-trail option written to one cylinder side.
    /// </summary>
    public class JobProcessorSwitchAuditTrail : JobProcessorBase
    {
        public bool ProcessJob(Job job)
        {
            JobExtraDataSwitchAuditTrail switchAuditTrail = new JobExtraDataSwitchAuditTrail();
            switchAuditTrail.Deserialize(job.ExtraData);

            Cylinder cylinder = job.Cylinder;
            CLIQAPICOptions cOptions = job.CylinderSide == LockchartAccessSide.B ? cylinder.COptionsB : cylinder.COptionsA;
            // The side's stored bytes are copied, or a single zero byte is used when there are
            // none, so only byte 0 changes; for example, stored {0, 7} with auditing enabled
            // becomes {1, 7}.
            byte[] options = cOptions?.COptions == null ? new byte[1] : (byte[])cOptions.COptions.Clone();
            options[0] = (byte)(switchAuditTrail.EnableAuditTrail ? 1 : 0);

            return JobProcessorSynchronizeCOptions.SetCOptions(cylinder, job.CylinderSide, options);
        }
    }
}
