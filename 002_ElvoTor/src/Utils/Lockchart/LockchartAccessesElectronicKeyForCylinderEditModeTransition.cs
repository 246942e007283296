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
    /// A click on an electronic key's cell in cylinder edit mode: the cylinder part of the cell
    /// moves one step (OFF to Plus, Plus to OFF, ON to Minus, Minus to ON) and the cylinder job
    /// that carries it is planned or dropped.
    /// </summary>
    public class LockchartAccessesElectronicKeyForCylinderEditModeTransition : LockchartAccessesTransitionBase
    {
        public bool Transition(Cylinder cylinder, ElectronicKey electronicKey, LockchartAccessSide side, bool silent)
        {
            if (!CheckCKeyCanAccessCylinder(ProgramContext.Current.Authentication.AuthenticatedCKey, cylinder, side, silent))
                return false;
            if (!CheckBothProgrammed(cylinder, side, electronicKey, silent))
                return false;

            Accesses accesses = AccessesService.GetAccessesByID(electronicKey.IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);
            AccessTypes current = accesses.GetAccess(cylinder.AccessesIndex);
            AccessType sideAccess = GetSideAccess(current, side);
            if (!SplitAccess(sideAccess, out AccessType keyPart, out AccessType cylinderPart))
                return false;

            AccessType newCylinderPart = TogglePart(cylinderPart, out bool adding, out bool removing);
            AccessTypes newAccessTypes = AccessTypes.Get(current, side, JoinAccess(keyPart, newCylinderPart, sideAccess.ToString().Contains("_")));
            JobReason jobReason = removing ? JobReason.RemoveElectronicKeyPermission : JobReason.AddElectronicKeyPermission;

            if (adding)
                return AddCylinderJob(cylinder, side, accesses, newAccessTypes, jobReason, electronicKey);
            return DeleteCylinderJob(cylinder, side, accesses, newAccessTypes, jobReason, electronicKey);
        }
    }
}
