using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.Lockchart.Base;

namespace ElvoTor.Utils.Lockchart
{
    /// <summary>
    /// Carries a key group's cell change onto one key of the group: the key's cylinder part takes
    /// the step the group took (a request for an Add reason, a removal for a Remove reason, or
    /// their cancellation). The group's job covers the key, so no job of its own is planned.
    /// </summary>
    public class LockchartAccessesElectronicKeyForCylinderEditModeBecauseOfKeyGroupTransition : LockchartAccessesTransitionBase
    {
        public bool Transition(Cylinder cylinder, LockchartAccessSide side, ElectronicKey electronicKey, JobReason jobReason, bool cancel)
        {
            bool removal = jobReason == JobReason.RemoveKeyGroupPermission || jobReason == JobReason.RemoveElectronicKeyPermission;
            AccessType from = removal ? (cancel ? AccessType.Minus : AccessType.ON) : (cancel ? AccessType.Plus : AccessType.OFF);

            Accesses accesses = AccessesService.GetAccessesByID(electronicKey.IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);
            AccessTypes current = accesses.GetAccess(cylinder.AccessesIndex);
            AccessType sideAccess = GetSideAccess(current, side);
            if (!SplitAccess(sideAccess, out AccessType keyPart, out AccessType cylinderPart) || cylinderPart != from)
                return false;

            AccessType newCylinderPart = TogglePart(cylinderPart, out bool adding, out bool removing);
            ChangeAccess(cylinder, accesses, AccessTypes.Get(current, side, JoinAccess(keyPart, newCylinderPart, sideAccess.ToString().Contains("_"))));
            return true;
        }
    }
}
