using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.CylinderGroups
{
    /// <summary>
    /// Sent when a cylinder group has been deleted; it carries the group's list row.
    /// </summary>
    public class CylinderGroupDeletedMessage : MessageBase
    {
        public CylinderGroupDeletedMessage(CylinderListItemCylinderGroupAdapter cylinderGroup)
        {
            CylinderGroup = cylinderGroup;
        }

        public CylinderListItemCylinderGroupAdapter CylinderGroup { get; private set; }
    }
}
