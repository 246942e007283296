using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.List
{
    /// <summary>
    /// Asks the lockchart to refresh its cylinder list, keeping a cylinder group open or closed.
    /// </summary>
    public class RefreshCylinderListLockchartMessage : MessageBase
    {
        public int IDCylGroup { get; set; }
        public bool Closed { get; set; }
    }
}
