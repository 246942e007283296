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
    /// Stores a programmed access revocation of one key on one cylinder side.
    /// </summary>
    public class JobProcessorRemoveKeyPermission : JobProcessorBase
    {
        #region Public Methods

        /// <summary>
        /// Turns the pending Minus of the job's side into OFF and records the event.
        /// </summary>
        public bool ProcessJob(Job job, int numTotalJobs)
        {
            Accesses accesses = AccessesService.GetAccessesByID(job.IDSystem, AccessesKeyType.ElectronicKey, job.ElectronicKey.ID);
            accesses.SetAccess(job.Cylinder.AccessesIndex, GetProgrammedAccessTypes(accesses.GetAccess(job.Cylinder.AccessesIndex), job.CylinderSide));
            AccessesService.UpdateAccesses(accesses);
            EventActions.GenerateCylinderAccessChangeEvent(job.Cylinder, job.CylinderSide, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey, EventAccessChangedElementType.ElectronicKey, job.ElectronicKey.ID, EventAccessChangeType.SettingAccessProgrammed);

            return true;
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Minus becomes OFF on the given side (ON_Minus becomes ON_OFF); OFF stays OFF and any
        /// other state throws.
        /// </summary>
        internal static AccessTypes GetProgrammedAccessTypes(AccessTypes accessTypes, LockchartAccessSide cylinderSide)
        {
            AccessType accessType = cylinderSide == LockchartAccessSide.B ? accessTypes.B : accessTypes.A;

            switch (accessType)
            {
                case AccessType.Minus:
                case AccessType.OFF:
                    return AccessTypes.Get(accessTypes, cylinderSide, AccessType.OFF);

                case AccessType.ON_Minus:
                    return AccessTypes.Get(accessTypes, cylinderSide, AccessType.ON_OFF);

                case AccessType.OFF_Minus:
                    return AccessTypes.Get(accessTypes, cylinderSide, AccessType.OFF_OFF);

                case AccessType.Minus_Minus:
                    return AccessTypes.Get(accessTypes, cylinderSide, AccessType.Minus_OFF);

                case AccessType.Plus_Minus:
                    return AccessTypes.Get(accessTypes, cylinderSide, AccessType.Plus_OFF);

                default:
                    throw new Exception($"[JobProcessorRemoveKeyPermission]cylinderSide {cylinderSide} unsopported value");
            }
        }

        #endregion
    }
}
