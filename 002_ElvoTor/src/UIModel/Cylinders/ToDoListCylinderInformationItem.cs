using ElvoTor.DataModel;
using ElvoTor.Types.Lockchart;

namespace ElvoTor.UIModel.Cylinders
{
    /// <summary>
    /// One cylinder side whose jobs did not fit in the C-Key, listed in the to-do report.
    /// </summary>
    public class ToDoListCylinderInformationItem
    {
        public ToDoListCylinderInformationItem(Cylinder cylinder, LockchartAccessSide cylinderSide)
        {
            Cylinder = cylinder;
            CylinderSide = cylinderSide;
        }

        public Cylinder Cylinder { get; private set; }

        public LockchartAccessSide CylinderSide { get; private set; }
    }
}
