using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Types.Accesses;
using ElvoTor.Utils.Lockchart.Base;

namespace ElvoTor.Utils.Lockchart
{
    /// <summary>
    /// Takes back a key's dynamic accesses: on each side the key part ON asks for its removal
    /// (Minus) and a requested Plus is dropped (OFF). Cells without a key part come back unchanged.
    /// </summary>
    public class LockchartAccessesTransitionManagerRemoveDynamic : LockchartAccessesTransitionBase
    {
        public AccessTypes Transition(AccessTypes accessTypes)
        {
            return AccessTypes.Get(RemoveDynamic(accessTypes.A), RemoveDynamic(accessTypes.B));
        }

        private static AccessType RemoveDynamic(AccessType accessType)
        {
            if (!accessType.ToString().Contains("_") || !SplitAccess(accessType, out AccessType keyPart, out AccessType cylinderPart))
                return accessType;
            if (keyPart == AccessType.ON)
                return JoinAccess(AccessType.Minus, cylinderPart, true);
            if (keyPart == AccessType.Plus)
                return JoinAccess(AccessType.OFF, cylinderPart, true);
            return accessType;
        }
    }
}
