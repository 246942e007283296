using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.KeyLines
{
    /// <summary>
    /// Sent when a key line has been deleted; it carries the key line's list row.
    /// </summary>
    public class KeyLineDeletedMessage : MessageBase
    {
        public KeyLineDeletedMessage(KeyListItemKeyLineAdapter keyLine)
        {
            KeyLine = keyLine;
        }

        public KeyListItemKeyLineAdapter KeyLine { get; private set; }
    }
}
