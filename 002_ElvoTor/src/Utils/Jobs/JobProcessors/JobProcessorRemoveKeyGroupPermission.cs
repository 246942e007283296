using System;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Events;
using ElvoTor.Types.Lockchart;

namespace ElvoTor.Utils.Jobs.JobProcessors
{
    /// <summary>
    /// Stores a programmed key-group revocation on one cylinder side.
    /// </summary>
    public class JobProcessorRemoveKeyGroupPermission : JobProcessorBase
    {
        /// <summary>
        /// Turns the group's pending Minus on the job's side into OFF and records the event.
        /// </summary>
        public bool ProcessJob(Job job, int numTotalJobs)
        {
            Accesses accesses = AccessesService.GetAccessesByID(job.IDSystem, AccessesKeyType.KeyGroup, job.IDAuxElement);
            AccessTypes accessTypes = accesses.GetAccess(job.Cylinder.AccessesIndex);
            AccessType accessType = job.CylinderSide == LockchartAccessSide.B ? accessTypes.B : accessTypes.A;
            if (accessType == AccessType.Minus)
            {
                accesses.SetAccess(job.Cylinder.AccessesIndex, AccessTypes.Get(accessTypes, job.CylinderSide, AccessType.OFF));
                AccessesService.UpdateAccesses(accesses);
            }

            EventActions.GenerateCylinderAccessChangeEvent(job.Cylinder, job.CylinderSide, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey, EventAccessChangedElementType.KeyGroup, job.IDAuxElement, EventAccessChangeType.SettingAccessProgrammed);

            return true;
        }
    }
}
