/*
 * Records on the cylinder the option bytes that a synchronize job wrote to one side: ProcessJob
 * reads the bytes from the job's extra data and SetCOptions stores them. SetCOptions is shared
 * with JobProcessorSwitchAuditTrail, so both kinds of job save the same way.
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
    /// Stores the C options written to one cylinder side.
    /// </summary>
    public class JobProcessorSynchronizeCOptions : JobProcessorBase
    {
        public bool ProcessJob(Job job)
        {
            JobExtraDataSyncCOptions syncCOptions = new JobExtraDataSyncCOptions();
            syncCOptions.Deserialize(job.ExtraData);

            return SetCOptions(job.Cylinder, job.CylinderSide, syncCOptions.COptions);
        }

        internal static bool SetCOptions(Cylinder cylinder, LockchartAccessSide cylinderSide, byte[] options)
        {
            // Only side B goes to COptionsB; every other side value is stored as side A.
            if (cylinderSide == LockchartAccessSide.B)
            {
                cylinder.COptionsB = new CLIQAPICOptions(options);
            }
            else
            {
                cylinder.COptionsA = new CLIQAPICOptions(options);
            }

            // The cylinder is saved after the side is replaced; the result is true whenever no
            // exception is thrown.
            ServiceLocator.Current.GetService<ICylindersService>().UpdateCylinder(cylinder);

            return true;
        }
    }
}
