using System.Collections.ObjectModel;
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;
using ElvoTor.UIModel.Cylinders;

namespace ElvoTor.Messages.CylinderGroups
{
    /// <summary>
    /// Sent when a cylinder group has been updated, with the cylinders mapped to it, or null.
    /// </summary>
    public class CylinderGroupUpdatedMessage : MessageBase
    {
        public CylinderGroupUpdatedMessage(CylinderGroup cylinderGroup, ObservableCollection<CylinderInCylinderGroupItem> mappedCylinders)
        {
            CylinderGroup = cylinderGroup;
            MappedCylinders = mappedCylinders;
        }

        public CylinderGroup CylinderGroup { get; private set; }
        public ObservableCollection<CylinderInCylinderGroupItem> MappedCylinders { get; private set; }
    }
}
