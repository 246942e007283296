using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Lockchart
{
    /// <summary>
    /// Asks the lockchart to scroll to an element.
    /// </summary>
    public class ScrollLockchartToElementMessage : MessageBase
    {
        public ScrollLockchartToElementMessage(int indexToSelect)
        {
            IndexToSelect = indexToSelect;
        }

        public int IndexToSelect { get; private set; }
    }
}
