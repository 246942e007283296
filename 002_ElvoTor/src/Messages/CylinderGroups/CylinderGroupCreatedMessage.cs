using System.Collections.ObjectModel;
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;
using ElvoTor.UIModel.Cylinders;

namespace ElvoTor.Messages.CylinderGroups
{
    /// <summary>
    /// Sent when a cylinder group has been created, with the cylinders mapped to it.
    /// </summary>
    public class CylinderGroupCreatedMessage : MessageBase
    {
        public CylinderGroupCreatedMessage(CylinderGroup cylinderGroup, ObservableCollection<CylinderInCylinderGroupItem> mappedCylinders)
        {
            CylinderGroup = cylinderGroup;
            MappedCylinders = mappedCylinders;
        }

        public CylinderGroup CylinderGroup { get; private set; }
        public ObservableCollection<CylinderInCylinderGroupItem> MappedCylinders { get; private set; }
    }
}
