using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Lockchart
{
    /// <summary>
    /// Asks the lockchart to pause its key detector.
    /// </summary>
    public class PauseLockchartKeyDetectorRequestMessage : MessageBase
    {
    }
}
