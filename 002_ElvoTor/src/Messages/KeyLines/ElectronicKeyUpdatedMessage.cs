using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.KeyLines
{
    /// <summary>
    /// Sent when an electronic key has been updated.
    /// </summary>
    public class ElectronicKeyUpdatedMessage : MessageBase
    {
        public ElectronicKeyUpdatedMessage(ElectronicKey electronicKey)
        {
            ElectronicKey = electronicKey;
        }

        public ElectronicKey ElectronicKey { get; private set; }
    }
}
