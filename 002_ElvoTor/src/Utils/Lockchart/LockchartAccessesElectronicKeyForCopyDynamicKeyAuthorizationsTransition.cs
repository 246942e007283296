using ElvoTor.Types.Accesses;
using ElvoTor.Utils.Lockchart.Base;

namespace ElvoTor.Utils.Lockchart
{
    /// <summary>
    /// Copies the key part of one side from a source key's cell onto the target key's cell: when
    /// the target's key part does not open as the source's does, it takes one step (a request or
    /// the cancellation of one). A plain source value is the source key's own access, so it counts
    /// as its key part. The cylinder part stays.
    /// </summary>
    public class LockchartAccessesElectronicKeyForCopyDynamicKeyAuthorizationsTransition : LockchartAccessesTransitionBase
    {
        public AccessType Transition(AccessType copyFromAccessType, AccessType currentAccessType)
        {
            return Copy(copyFromAccessType, currentAccessType, out bool adding, out bool removing);
        }

        /// <summary>
        /// The new target value; adding and removing tell the step taken, as in TogglePart. The
        /// target comes back unchanged when nothing is to be copied.
        /// </summary>
        protected static AccessType Copy(AccessType copyFromAccessType, AccessType currentAccessType, out bool adding, out bool removing)
        {
            adding = false;
            removing = false;
            if (!SplitAccess(copyFromAccessType, out AccessType fromKeyPart, out AccessType fromCylinderPart)
                || !SplitAccess(currentAccessType, out AccessType keyPart, out AccessType cylinderPart)
                || PartOpens(copyFromAccessType.ToString().Contains("_") ? fromKeyPart : fromCylinderPart) == PartOpens(keyPart))
                return currentAccessType;

            return JoinAccess(TogglePart(keyPart, out adding, out removing), cylinderPart, true);
        }
    }
}
