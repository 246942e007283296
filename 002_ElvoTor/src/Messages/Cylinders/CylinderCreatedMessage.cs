using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Cylinders
{
    /// <summary>
    /// Sent when a cylinder has been created.
    /// </summary>
    public class CylinderCreatedMessage : MessageBase
    {
        public CylinderCreatedMessage(Cylinder cylinder)
        {
            Cylinder = cylinder;
        }

        public Cylinder Cylinder { get; private set; }
    }
}
