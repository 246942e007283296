using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.KeyLines
{
    /// <summary>
    /// Sent when an electronic key has been deleted.
    /// </summary>
    public class ElectronicKeyDeletedMessage : MessageBase
    {
        public ElectronicKeyDeletedMessage(ElectronicKey electronicKey)
        {
            ElectronicKey = electronicKey;
        }

        public ElectronicKey ElectronicKey { get; private set; }
    }
}
