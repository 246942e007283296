using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.HandIns
{
    /// <summary>
    /// Sent when a key has been selected for hand-in.
    /// </summary>
    public class HandInKeySelectedMessage : MessageBase
    {
        public HandInKeySelectedMessage(KeyListItemAdapter selectedItem)
        {
            SelectedItem = selectedItem;
        }

        public KeyListItemAdapter SelectedItem { get; private set; }
    }
}
