using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Types.Accesses;
using ElvoTor.Utils.Lockchart.Base;

namespace ElvoTor.Utils.Lockchart
{
    /// <summary>
    /// A click on a key line's cell of a manually created cylinder: mechanical accesses need no
    /// job, so the cell turns straight from empty to ON on the cylinder's sides, or back to empty.
    /// </summary>
    public class LockchartAccessesTransitionManagerManuallyElements : LockchartAccessesTransitionBase
    {
        public bool Transition(Cylinder cylinder, KeyLine keyLine)
        {
            Accesses accesses = AccessesService.GetAccessesByID(keyLine.IDSystem, AccessesKeyType.KeyLine, keyLine.ID);
            AccessTypes current = accesses.GetAccess(cylinder.AccessesIndex);

            AccessTypes newAccessTypes = AccessTypes.GetEmpty();
            if (current.IsEmpty())
            {
                bool sideA = cylinder.Type != Types.Cylinders.CylinderType._E && cylinder.Type != Types.Cylinders.CylinderType._M;
                bool sideB = !CylinderUtils.IsSingle(cylinder) || !sideA;
                newAccessTypes = AccessTypes.Get(sideA ? AccessType.ON : AccessType.None, sideB ? AccessType.ON : AccessType.None);
            }

            ChangeAccess(cylinder, accesses, newAccessTypes);
            return true;
        }
    }
}
