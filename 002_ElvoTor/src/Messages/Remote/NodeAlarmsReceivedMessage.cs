using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Remote
{
    /// <summary>
    /// Sent when the alarms of a controller have been received.
    /// </summary>
    public class NodeAlarmsReceivedMessage : MessageBase
    {
        public NodeAlarmsReceivedMessage(Controller controller)
        {
            Controller = controller;
        }

        public Controller Controller { get; private set; }
    }
}
