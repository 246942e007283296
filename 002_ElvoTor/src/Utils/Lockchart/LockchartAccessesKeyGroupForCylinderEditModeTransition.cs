using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.Lockchart.Base;

namespace ElvoTor.Utils.Lockchart
{
    /// <summary>
    /// A click on a key group's cell in cylinder edit mode: the cell moves one step and the
    /// group's cylinder job is planned or dropped, with the same change on every key of the group.
    /// </summary>
    public class LockchartAccessesKeyGroupForCylinderEditModeTransition : LockchartAccessesTransitionBase
    {
        public bool Transition(Cylinder cylinder, KeyGroup keyGroup, LockchartAccessSide side, bool silent)
        {
            if (!CheckCKeyCanAccessCylinder(ProgramContext.Current.Authentication.AuthenticatedCKey, cylinder, side, silent))
                return false;
            if (!CheckCylinderProgrammed(cylinder, side, silent) || !CheckKeyGroupProgrammed(keyGroup, silent))
                return false;

            Accesses accesses = AccessesService.GetAccessesByID(keyGroup.IDSystem, AccessesKeyType.KeyGroup, keyGroup.ID);
            AccessTypes current = accesses.GetAccess(cylinder.AccessesIndex);
            if (!SplitAccess(GetSideAccess(current, side), out AccessType keyPart, out AccessType cylinderPart))
                return false;

            AccessTypes newAccessTypes = AccessTypes.Get(current, side, TogglePart(cylinderPart, out bool adding, out bool removing));
            JobReason jobReason = removing ? JobReason.RemoveKeyGroupPermission : JobReason.AddKeyGroupPermission;

            if (adding)
                return AddCylinderJob(cylinder, side, accesses, newAccessTypes, jobReason, keyGroup);
            return DeleteCylinderJob(cylinder, side, accesses, newAccessTypes, jobReason, keyGroup);
        }
    }
}
