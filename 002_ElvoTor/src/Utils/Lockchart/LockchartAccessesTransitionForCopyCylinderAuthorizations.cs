using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.Lockchart.Base;

namespace ElvoTor.Utils.Lockchart
{
    /// <summary>
    /// Copies one key's or key group's access from a source cylinder onto a side of the target
    /// cylinder: when the target's cylinder part does not open as the source's does, it takes one
    /// step (a request or the cancellation of one), with its cylinder job.
    /// </summary>
    public class LockchartAccessesTransitionForCopyCylinderAuthorizations : LockchartAccessesTransitionBase
    {
        public bool Transition(object key, AccessesKeyType keyType, Accesses accesses, Cylinder targetCylinder, AccessTypes targetCylinderAccessTypes,
            AccessType sourceSideAccessType, AccessType targetSideAccessType, LockchartAccessSide targetSide)
        {
            if (!SplitAccess(sourceSideAccessType, out AccessType sourceKeyPart, out AccessType sourceCylinderPart)
                || !SplitAccess(targetSideAccessType, out AccessType targetKeyPart, out AccessType targetCylinderPart))
                return false;
            if (PartOpens(sourceCylinderPart) == PartOpens(targetCylinderPart))
                return false;

            AccessType newCylinderPart = TogglePart(targetCylinderPart, out bool adding, out bool removing);
            AccessTypes newAccessTypes = AccessTypes.Get(targetCylinderAccessTypes, targetSide, JoinAccess(targetKeyPart, newCylinderPart, targetSideAccessType.ToString().Contains("_")));

            if (keyType == AccessesKeyType.KeyGroup)
            {
                JobReason groupReason = removing ? JobReason.RemoveKeyGroupPermission : JobReason.AddKeyGroupPermission;
                if (adding)
                    return AddCylinderJob(targetCylinder, targetSide, accesses, newAccessTypes, groupReason, (KeyGroup)key);
                return DeleteCylinderJob(targetCylinder, targetSide, accesses, newAccessTypes, groupReason, (KeyGroup)key);
            }

            JobReason keyReason = removing ? JobReason.RemoveElectronicKeyPermission : JobReason.AddElectronicKeyPermission;
            if (adding)
                return AddCylinderJob(targetCylinder, targetSide, accesses, newAccessTypes, keyReason, (ElectronicKey)key);
            return DeleteCylinderJob(targetCylinder, targetSide, accesses, newAccessTypes, keyReason, (ElectronicKey)key);
        }
    }
}
