using ElvoTor.Managers.Messages.DataModel;
using ElvoTor.Types.UI;

namespace ElvoTor.Messages.List
{
    /// <summary>
    /// Sent when a list starts (true) or ends (false) loading its data.
    /// </summary>
    public class ListDataLoadedMessage : MessageBase
    {
        public ListDataLoadedMessage(ListEntityType listEntityType, bool loading)
        {
            ListEntityType = listEntityType;
            Loading = loading;
        }

        public ListEntityType ListEntityType { get; private set; }
        public bool Loading { get; private set; }
    }
}
