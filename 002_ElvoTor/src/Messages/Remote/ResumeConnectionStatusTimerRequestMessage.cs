using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Remote
{
    /// <summary>
    /// Asks to resume the controller connection status timer.
    /// </summary>
    public class ResumeConnectionStatusTimerRequestMessage : MessageBase
    {
    }
}
