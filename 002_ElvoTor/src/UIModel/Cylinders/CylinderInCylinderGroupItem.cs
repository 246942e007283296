using ElvoTor.DataModel;
using ElvoTor.Types.Cylinders;

namespace ElvoTor.UIModel.Cylinders
{
    /// <summary>
    /// One cylinder of the cylinder group card; Checked tells whether it is in the group.
    /// </summary>
    public class CylinderInCylinderGroupItem
    {
        public CylinderInCylinderGroupItem(Cylinder cylinder)
        {
            Cylinder = cylinder;
        }

        public Cylinder Cylinder { get; private set; }

        public bool Checked { get; set; }

        public CylinderStatus Status
        {
            get { return Cylinder.Status; }
        }
    }
}
