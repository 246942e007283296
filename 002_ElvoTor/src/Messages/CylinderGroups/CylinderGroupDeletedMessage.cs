using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.CylinderGroups
{
    /// <summary>
    /// Sent when a cylinder group has been deleted.
    /// </summary>
    public class CylinderGroupDeletedMessage : MessageBase
    {
        public CylinderGroupDeletedMessage(CylinderGroup cylinderGroup)
        {
            CylinderGroup = cylinderGroup;
        }

        public CylinderGroup CylinderGroup { get; private set; }
    }
}
