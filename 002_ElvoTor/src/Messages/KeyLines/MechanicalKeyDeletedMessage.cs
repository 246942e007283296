using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.KeyLines
{
    /// <summary>
    /// Sent when a mechanical key has been deleted; it carries the key's list row.
    /// </summary>
    public class MechanicalKeyDeletedMessage : MessageBase
    {
        public MechanicalKeyDeletedMessage(KeyListItemMechanicalKeyAdapter mechanicalKey)
        {
            MechanicalKey = mechanicalKey;
        }

        public KeyListItemMechanicalKeyAdapter MechanicalKey { get; private set; }
    }
}
