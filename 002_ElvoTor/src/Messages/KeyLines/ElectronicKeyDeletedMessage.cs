using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.KeyLines
{
    /// <summary>
    /// Sent when an electronic key has been deleted; it carries the key's list row.
    /// </summary>
    public class ElectronicKeyDeletedMessage : MessageBase
    {
        public ElectronicKeyDeletedMessage(KeyListItemElectronicKeyAdapter electronicKey)
        {
            ElectronicKey = electronicKey;
        }

        public KeyListItemElectronicKeyAdapter ElectronicKey { get; private set; }
    }
}
