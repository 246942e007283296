using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Remote
{
    /// <summary>
    /// Asks to pause the controller connection status timer.
    /// </summary>
    public class PauseConnectionStatusTimerRequestMessage : MessageBase
    {
    }
}
