using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Lockchart
{
    /// <summary>
    /// Sent when a cylinder has been moved in the cylinder list.
    /// </summary>
    public class CylinderMovedInListMessage : MessageBase
    {
    }
}
