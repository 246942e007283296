using System.Collections.Generic;
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.CylinderGroups
{
    /// <summary>
    /// Sent when a cylinder group has been updated, with the cylinders mapped to it, or null.
    /// </summary>
    public class CylinderGroupUpdatedMessage : MessageBase
    {
        public CylinderGroupUpdatedMessage(CylinderGroup cylinderGroup, List<Cylinder> mappedCylinders)
        {
            CylinderGroup = cylinderGroup;
            MappedCylinders = mappedCylinders;
        }

        public CylinderGroup CylinderGroup { get; private set; }
        public List<Cylinder> MappedCylinders { get; private set; }
    }
}
