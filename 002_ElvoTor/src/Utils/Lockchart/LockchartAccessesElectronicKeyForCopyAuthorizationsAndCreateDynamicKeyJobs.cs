/*
 * Applies one step of copying a dynamic key's access type from one cylinder side to the current
 * one, and keeps the planned authorization jobs in line with it. Copy gives the new type along
 * with the adding and removing flags. When the type changes, a job is created if adding is set;
 * otherwise a matching pending job is looked up and deleted, and nothing happens if none exists.
 */
using ElvoTor.DataModel;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;

namespace ElvoTor.Utils.Lockchart
{
    /// <summary>
    /// As the dynamic key copy, and the key's access job for that cylinder side is planned, or
    /// dropped when the step cancels a request.
    /// </summary>
    public class LockchartAccessesElectronicKeyForCopyAuthorizationsAndCreateDynamicKeyJobs : LockchartAccessesElectronicKeyForCopyDynamicKeyAuthorizationsTransition
    {
        public AccessType Transition(AccessType copyFromAccessType, AccessType currentAccessType, Cylinder cylinder, ElectronicKey electronicKey, LockchartAccessSide side)
        {
            AccessType newAccessType = Copy(copyFromAccessType, currentAccessType, out bool adding, out bool removing);
            // An unchanged type creates or deletes no job.
            if (newAccessType == currentAccessType)
                return currentAccessType;

            JobReason jobReason = removing ? JobReason.RemoveElectronicKeyPermission : JobReason.AddElectronicKeyPermission;
            if (adding)
            {
                JobActions.CreateDynamicKeyAccessesJob(electronicKey, JobType.Authorizations, jobReason, cylinder.ID, side);
            }
            else
            {
                Job job = DynamicKeyJobsService.GetDynamicKeyJob(electronicKey.IDSystem, electronicKey.ID, JobType.Authorizations, jobReason, cylinder.ID, side);
                if (job != null)
                {
                    DynamicKeyJobsService.DeleteJob(job);
                }
            }
            return newAccessType;
        }
    }
}
