using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.Lockchart.Base;

namespace ElvoTor.Utils.Lockchart
{
    /// <summary>
    /// Copies the cylinder part of one cylinder side from a source key's cell (electronicKey,
    /// accesses) onto the target key's cell (keyToCopyAccesses, accessesToCopyTo): when the
    /// target's part does not open as the source's does, it takes one step, with the target's
    /// cylinder job. Sides that are not programmed are left alone.
    /// </summary>
    public class LockchartAccessesElectronicKeyForCopyAuthorizationsTransition : LockchartAccessesTransitionBase
    {
        public bool Transition(Cylinder cylinder, LockchartAccessSide side, ElectronicKey electronicKey, ElectronicKey keyToCopyAccesses, Accesses accesses, Accesses accessesToCopyTo)
        {
            if (!CheckBothProgrammed(cylinder, side, keyToCopyAccesses, true))
                return false;

            AccessTypes current = accessesToCopyTo.GetAccess(cylinder.AccessesIndex);
            AccessType sideAccess = GetSideAccess(current, side);
            if (!SplitAccess(GetSideAccess(accesses.GetAccess(cylinder.AccessesIndex), side), out AccessType fromKeyPart, out AccessType fromCylinderPart)
                || !SplitAccess(sideAccess, out AccessType keyPart, out AccessType cylinderPart)
                || PartOpens(fromCylinderPart) == PartOpens(cylinderPart))
                return false;

            AccessType newCylinderPart = TogglePart(cylinderPart, out bool adding, out bool removing);
            AccessTypes newAccessTypes = AccessTypes.Get(current, side, JoinAccess(keyPart, newCylinderPart, sideAccess.ToString().Contains("_")));
            JobReason jobReason = removing ? JobReason.RemoveElectronicKeyPermission : JobReason.AddElectronicKeyPermission;

            if (adding)
                return AddCylinderJob(cylinder, side, accessesToCopyTo, newAccessTypes, jobReason, keyToCopyAccesses);
            return DeleteCylinderJob(cylinder, side, accessesToCopyTo, newAccessTypes, jobReason, keyToCopyAccesses);
        }
    }
}
