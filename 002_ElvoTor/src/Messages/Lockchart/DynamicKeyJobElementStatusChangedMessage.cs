using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Lockchart
{
    /// <summary>
    /// Sent when the job state of a dynamic key has changed.
    /// </summary>
    public class DynamicKeyJobElementStatusChangedMessage : MessageBase
    {
        public DynamicKeyJobElementStatusChangedMessage(ElectronicKey electronicKey)
        {
            ElectronicKey = electronicKey;
        }

        public ElectronicKey ElectronicKey { get; private set; }
    }
}
