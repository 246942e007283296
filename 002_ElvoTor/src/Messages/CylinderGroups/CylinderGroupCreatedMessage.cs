using System.Collections.Generic;
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.CylinderGroups
{
    /// <summary>
    /// Sent when a cylinder group has been created, with the cylinders mapped to it.
    /// </summary>
    public class CylinderGroupCreatedMessage : MessageBase
    {
        public CylinderGroupCreatedMessage(CylinderGroup cylinderGroup, List<Cylinder> mappedCylinders)
        {
            CylinderGroup = cylinderGroup;
            MappedCylinders = mappedCylinders;
        }

        public CylinderGroup CylinderGroup { get; private set; }
        public List<Cylinder> MappedCylinders { get; private set; }
    }
}
