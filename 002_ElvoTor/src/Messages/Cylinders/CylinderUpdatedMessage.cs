using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Cylinders
{
    /// <summary>
    /// Sent when a cylinder has been updated.
    /// </summary>
    public class CylinderUpdatedMessage : MessageBase
    {
        public CylinderUpdatedMessage(Cylinder cylinder)
        {
            Cylinder = cylinder;
        }

        public Cylinder Cylinder { get; private set; }
    }
}
