using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Lockchart
{
    /// <summary>
    /// Sent when a cylinder has been updated and may have changed its cylinder group.
    /// </summary>
    public class CylinderUpdatedForLockchartMessage : MessageBase
    {
        public CylinderUpdatedForLockchartMessage(Cylinder cylinder, int idOldCylinderGroup, int idNewCylinderGroup)
        {
            Cylinder = cylinder;
            IDOldCylinderGroup = idOldCylinderGroup;
            IDNewCylinderGroup = idNewCylinderGroup;
        }

        public Cylinder Cylinder { get; private set; }
        public int IDOldCylinderGroup { get; private set; }
        public int IDNewCylinderGroup { get; private set; }
    }
}
