using System;
using System.Collections.Generic;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Events;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Utils.Jobs.JobProcessors
{
    /// <summary>
    /// Stores a programmed key-group grant on one cylinder side: the group's pending Plus, and the
    /// pending Plus of each key of the group, become ON (ON_Plus becomes ON_ON, OFF_Plus OFF_ON),
    /// the counterpart of JobRemoverAddKeyGroupPermission.
    /// </summary>
    public class JobProcessorAddKeyGroupPermission : JobProcessorBase
    {
        public bool ProcessJob(Job job, int numTotalJobs)
        {
            ProgramAccesses(job, AccessType.Plus, new Dictionary<AccessType, AccessType>()
            {
                { AccessType.Plus, AccessType.ON },
                { AccessType.ON_Plus, AccessType.ON_ON },
                { AccessType.OFF_Plus, AccessType.OFF_ON }
            });

            EventActions.GenerateCylinderAccessChangeEvent(job.Cylinder, job.CylinderSide, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey, EventAccessChangedElementType.KeyGroup, job.IDAuxElement, EventAccessChangeType.SettingAccessProgrammed);

            return true;
        }

        /// <summary>
        /// Steps the access of the job's side: the group's when it is the pending value, each key's
        /// of the group when the map holds it. Other values are left as they are.
        /// </summary>
        internal void ProgramAccesses(Job job, AccessType pendingGroupAccess, Dictionary<AccessType, AccessType> programmed)
        {
            Cylinder cylinder = job.Cylinder;
            ProgramAccess(AccessesService.GetAccessesByID(job.IDSystem, AccessesKeyType.KeyGroup, job.IDAuxElement), cylinder, job.CylinderSide,
                new Dictionary<AccessType, AccessType>() { { pendingGroupAccess, programmed[pendingGroupAccess] } });

            foreach (ElectronicKey electronicKey in ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeysByKeyGroup(job.KeyGroup))
            {
                ProgramAccess(AccessesService.GetAccessesByID(job.IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID), cylinder, job.CylinderSide, programmed);
            }
        }

        private void ProgramAccess(Accesses accesses, Cylinder cylinder, LockchartAccessSide cylinderSide, Dictionary<AccessType, AccessType> programmed)
        {
            AccessTypes accessTypes = accesses.GetAccess(cylinder.AccessesIndex);
            AccessType accessType = cylinderSide == LockchartAccessSide.B ? accessTypes.B : accessTypes.A;
            if (programmed.TryGetValue(accessType, out AccessType programmedAccess))
            {
                accesses.SetAccess(cylinder.AccessesIndex, AccessTypes.Get(accessTypes, cylinderSide, programmedAccess));
                AccessesService.UpdateAccesses(accesses);
            }
        }
    }
}
