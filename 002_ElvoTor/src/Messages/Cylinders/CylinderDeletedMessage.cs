using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Cylinders
{
    /// <summary>
    /// Sent when a cylinder has been deleted.
    /// </summary>
    public class CylinderDeletedMessage : MessageBase
    {
        public CylinderDeletedMessage(Cylinder cylinder)
        {
            Cylinder = cylinder;
        }

        public Cylinder Cylinder { get; private set; }
    }
}
