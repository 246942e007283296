using System;
using System.Collections.Generic;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Events;

namespace ElvoTor.Utils.Jobs.JobProcessors
{
    /// <summary>
    /// Stores a programmed key-group revocation on one cylinder side: the group's pending Minus,
    /// and the pending Minus of each key of the group, become OFF (ON_Minus becomes ON_OFF,
    /// OFF_Minus OFF_OFF), the counterpart of JobRemoverRemoveKeyGroupPermission.
    /// </summary>
    public class JobProcessorRemoveKeyGroupPermission : JobProcessorBase
    {
        public bool ProcessJob(Job job, int numTotalJobs)
        {
            new JobProcessorAddKeyGroupPermission().ProgramAccesses(job, AccessType.Minus, new Dictionary<AccessType, AccessType>()
            {
                { AccessType.Minus, AccessType.OFF },
                { AccessType.ON_Minus, AccessType.ON_OFF },
                { AccessType.OFF_Minus, AccessType.OFF_OFF }
            });

            EventActions.GenerateCylinderAccessChangeEvent(job.Cylinder, job.CylinderSide, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey, EventAccessChangedElementType.KeyGroup, job.IDAuxElement, EventAccessChangeType.SettingAccessProgrammed);

            return true;
        }
    }
}
