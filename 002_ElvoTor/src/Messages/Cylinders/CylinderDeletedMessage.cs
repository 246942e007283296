using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Cylinders
{
    /// <summary>
    /// Sent when a cylinder has been deleted; it carries the cylinder's list row.
    /// </summary>
    public class CylinderDeletedMessage : MessageBase
    {
        public CylinderDeletedMessage(CylinderListItemCylinderAdapter cylinder)
        {
            Cylinder = cylinder;
        }

        public CylinderListItemCylinderAdapter Cylinder { get; private set; }
    }
}
