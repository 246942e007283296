using ElvoTor.DataModel;
using ElvoTor.Types.Lockchart;

namespace ElvoTor.UIModel.Lockchart
{
    /// <summary>
    /// One cylinder side in the list of authorized locks of a dynamic key.
    /// </summary>
    public class LOALListItem
    {
        public LOALListItem(Cylinder cylinder, LockchartAccessSide cylinderSide)
        {
            Cylinder = cylinder;
            CylinderSide = cylinderSide;
        }

        public Cylinder Cylinder { get; private set; }

        public LockchartAccessSide CylinderSide { get; private set; }
    }
}
