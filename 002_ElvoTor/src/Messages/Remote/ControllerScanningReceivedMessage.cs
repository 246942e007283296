using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Remote
{
    /// <summary>
    /// Sent when a controller scan has been received.
    /// </summary>
    public class ControllerScanningReceivedMessage : MessageBase
    {
    }
}
