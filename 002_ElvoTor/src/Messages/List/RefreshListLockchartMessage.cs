/*
 * Message derived from MessageBase that carries an index, a key list item type, a Closed flag and
 * an adapter for the lockchart refresh. The values can only be set through a constructor.
 */
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.List
{
    /// <summary>
    /// Asks the lockchart to refresh its key list, optionally selecting an element afterwards.
    /// </summary>
    public class RefreshListLockchartMessage : MessageBase
    {
        /// <summary>
        /// The empty constructor leaves IndexToSelect at 0, Closed false, KeyListItemAdapter null
        /// and KeyListItemType at its default value.
        /// </summary>
        public RefreshListLockchartMessage()
        {
        }

        public RefreshListLockchartMessage(int indexToSelect, KeyListItemType keyListItemType, bool closed, KeyListItemAdapter keyListItemAdapter)
        {
            IndexToSelect = indexToSelect;
            KeyListItemType = keyListItemType;
            Closed = closed;
            KeyListItemAdapter = keyListItemAdapter;
        }

        /// <summary>
        /// Receivers only read these values; the adapter is the same object reference that was
        /// passed in.
        /// </summary>
        public int IndexToSelect { get; private set; }
        public KeyListItemType KeyListItemType { get; private set; }
        public bool Closed { get; private set; }
        public KeyListItemAdapter KeyListItemAdapter { get; private set; }
    }
}
