/*
 * Handles a click on a dynamic key's lockchart cell in key edit mode. If the checks on the
 * authenticated C-Key and on programming pass, the stored access of the clicked side is split into
 * a key part and a cylinder part. The key part is toggled and joined back with the same cylinder
 * part. AddDynamicKeyChange then receives the new value and a job reason, and its result is
 * returned.
 */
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
    /// A click on a dynamic key's cell in key edit mode: the key part of the cell moves one step
    /// and the key's access job is planned or dropped.
    /// </summary>
    public class LockchartAccessesDynamicKeyForKeyJobModeTransition : LockchartAccessesTransitionBase
    {
        public bool Transition(Cylinder cylinder, ElectronicKey dynamicKey, LockchartAccessSide side, bool silent)
        {
            if (!CheckCKeyCanAccessCylinder(ProgramContext.Current.Authentication.AuthenticatedCKey, cylinder, side, silent))
                return false;
            if (!CheckBothProgrammed(cylinder, side, dynamicKey, silent))
                return false;

            Accesses accesses = AccessesService.GetAccessesByID(dynamicKey.IDSystem, AccessesKeyType.ElectronicKey, dynamicKey.ID);
            AccessTypes current = accesses.GetAccess(cylinder.AccessesIndex);
            // A side value that cannot be split ends the click with no change.
            if (!SplitAccess(GetSideAccess(current, side), out AccessType keyPart, out AccessType cylinderPart))
                return false;

            AccessType newKeyPart = TogglePart(keyPart, out bool adding, out bool removing);
            AccessTypes newAccessTypes = AccessTypes.Get(current, side, JoinAccess(newKeyPart, cylinderPart, true));
            // Only a removing toggle plans a revocation. Every other outcome plans a grant,
            // including one that neither adds nor removes.
            JobReason jobReason = removing ? JobReason.RemoveElectronicKeyPermission : JobReason.AddElectronicKeyPermission;

            return AddDynamicKeyChange(dynamicKey, accesses, newAccessTypes, jobReason, cylinder, side);
        }
    }
}
