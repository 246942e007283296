using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Lockchart
{
    /// <summary>
    /// Asks the lockchart to refresh.
    /// </summary>
    public class RefreshLockchartRequestMessage : MessageBase
    {
    }
}
