/*
 * Turns a cylinder job into the ordered C-Key tasks that carry it out. Key group permission and
 * reprogramming jobs are handed whole to their own generators. For the other reasons, the
 * cylinder's group, UID and option bytes for the job's side are picked first and then used to
 * build the tasks. Each per-key or audit-trail task is followed by a read of the cylinder's list
 * sizes, while option writes stand alone.
 */
using System.Collections.Generic;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.AuditTrails;
using ElvoTor.Types.AuditTrail;
using ElvoTor.Types.CKeyTasks;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;
using ElvoTor.UIModel.CKeyTasks;

namespace ElvoTor.Utils.Jobs.JobTaskGenerators
{
    /// <summary>
    /// Builds the C-Key tasks of a cylinder job according to its JobReason.
    /// </summary>
    public class JobTaskGenerator : JobTaskGeneratorBase
    {
        #region Public methods

        /// <summary>
        /// A reason that needs no cylinder task gives an empty list.
        /// </summary>
        public List<CKeyTaskInformation> GenerateJobTasks(Job job)
        {
            var tasks = new List<CKeyTaskInformation>();

            // These reasons return here, before any side values are read.
            switch (job.Reason)
            {
                case JobReason.AddKeyGroupPermission:
                case JobReason.RemoveKeyGroupPermission:
                    return new AddKeyGroupAccessJobTaskGenerator().GenerateJobTasks(job);

                case JobReason.Reprogramming:
                    return new ReprogramCylinderJobTaskGenerator().GenerateJobTasks(job);
            }

            // Side A values are the default; any side other than B keeps them.
            Cylinder cylinder = job.Cylinder;
            int lockgroup = cylinder.BRISANIAGroupA;
            int lockuid = cylinder.CLIQUIDA;
            byte[] cOptions = cylinder.COptionsA?.COptions;
            if (job.CylinderSide == LockchartAccessSide.B)
            {
                lockgroup = cylinder.BRISANIAGroupB;
                lockuid = cylinder.CLIQUIDB;
                cOptions = cylinder.COptionsB?.COptions;
            }

            ElectronicKey key = job.ElectronicKey;

            switch (job.Reason)
            {
                case JobReason.AddElectronicKeyPermission:
                    tasks.Add(new CKeyTaskInformation(CKeyTaskType.AddKeyToLOAK, new CKeyTaskAddKeyToLOAK(cylinder.CLIQFCode, lockgroup, lockuid, key.CLIQFCode, key.BRISANIAGroup, key.CLIQUID)));
                    tasks.Add(new CKeyTaskInformation(CKeyTaskType.ReadListSizes, new CKeyTaskReadCylinderListSizes(cylinder.CLIQFCode, lockgroup, lockuid)));
                    break;

                case JobReason.RemoveElectronicKeyPermission:
                    tasks.Add(new CKeyTaskInformation(CKeyTaskType.DeleteKeyFromLOAK, new CKeyTaskDeleteKeyFromLOAK(cylinder.CLIQFCode, lockgroup, lockuid, key.CLIQFCode, key.BRISANIAGroup, key.CLIQUID)));
                    tasks.Add(new CKeyTaskInformation(CKeyTaskType.ReadListSizes, new CKeyTaskReadCylinderListSizes(cylinder.CLIQFCode, lockgroup, lockuid)));
                    break;

                case JobReason.ReadAuditTrail:
                    JobExtraDataAuditTrailFilter filter = new JobExtraDataAuditTrailFilter();
                    // A read job without extra data uses the filter as constructed instead of
                    // failing.
                    if (job.ExtraData != null)
                    {
                        filter.Deserialize(job.ExtraData);
                    }

                    // Only the NumberLastEvents mode passes a count, and every other mode passes
                    // 0; for example, a filter asking for the last 50 events gives 50, and any
                    // other filter gives 0.
                    int numberAudits = filter.FilterMode == AuditTrailFilterMode.NumberLastEvents ? filter.NumberOfLastEvents : 0;
                    tasks.Add(new CKeyTaskInformation(CKeyTaskType.ReadAuditTrail, new CKeyTaskReadCylinderAuditTrail(cylinder.CLIQFCode, lockgroup, lockuid, numberAudits)));
                    tasks.Add(new CKeyTaskInformation(CKeyTaskType.ReadListSizes, new CKeyTaskReadCylinderListSizes(cylinder.CLIQFCode, lockgroup, lockuid)));
                    break;

                case JobReason.SwitchAuditTrail:
                    JobExtraDataSwitchAuditTrail switchAuditTrail = new JobExtraDataSwitchAuditTrail();
                    switchAuditTrail.Deserialize(job.ExtraData);
                    // The stored bytes are cloned so the cylinder's own options stay unchanged
                    // here, and a side with no options gets a single byte. Only byte 0 is set, by
                    // the same rule JobProcessorSwitchAuditTrail uses; for example, {1, 3} with
                    // auditing off becomes {0, 3}.
                    cOptions = cOptions == null ? new byte[1] : (byte[])cOptions.Clone();
                    cOptions[0] = (byte)(switchAuditTrail.EnableAuditTrail ? 1 : 0);
                    tasks.Add(new CKeyTaskInformation(CKeyTaskType.SwitchAuditTrail, new CKeyTaskSwitchAuditTrail(cylinder.CLIQFCode, lockgroup, lockuid, cOptions)));
                    break;

                case JobReason.SynchronizeCOptions:
                    JobExtraDataSyncCOptions syncCOptions = new JobExtraDataSyncCOptions();
                    syncCOptions.Deserialize(job.ExtraData);
                    // The bytes written come from the job's extra data, not from the cylinder;
                    // JobProcessorSynchronizeCOptions stores them from that same extra data.
                    cOptions = syncCOptions.COptions;
                    tasks.Add(new CKeyTaskInformation(CKeyTaskType.WriteCOptions, new CKeyTaskSyncCOptions(cylinder.CLIQFCode, lockgroup, lockuid, cOptions)));
                    break;
            }

            return tasks;
        }

        #endregion
    }
}
