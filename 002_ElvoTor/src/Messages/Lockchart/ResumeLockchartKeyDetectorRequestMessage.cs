using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Lockchart
{
    /// <summary>
    /// Asks the lockchart to resume its key detector.
    /// </summary>
    public class ResumeLockchartKeyDetectorRequestMessage : MessageBase
    {
    }
}
