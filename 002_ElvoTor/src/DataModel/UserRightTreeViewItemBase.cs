using ElvoTor.Utils.Base;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// Node of the user-rights tree view: whether it is enabled and a group right, which of its
    /// hide/no, view and full/yes options show, and which one is checked.
    /// </summary>
    public abstract class UserRightTreeViewItemBase : PropertyChangedNotifier
    {
        private bool _HideNoChecked;
        private bool _ViewChecked;

        protected UserRightTreeViewItemBase(bool isEnabled, bool hideNoVisible, bool viewVisible, bool fullYesVisible, bool groupRight)
        {
            IsEnabled = isEnabled;
            HideNoVisible = hideNoVisible;
            ViewVisible = viewVisible;
            FullYesVisible = fullYesVisible;
            GroupRight = groupRight;
        }

        public bool IsEnabled { get; private set; }

        public bool HideNoVisible { get; private set; }

        public bool ViewVisible { get; private set; }

        public bool FullYesVisible { get; private set; }

        public bool GroupRight { get; private set; }

        public bool HideNoChecked
        {
            get { return _HideNoChecked; }
            set
            {
                _HideNoChecked = value;
                Changed("HideNoChecked");
            }
        }

        public bool ViewChecked
        {
            get { return _ViewChecked; }
            set
            {
                _ViewChecked = value;
                Changed("ViewChecked");
            }
        }

        /// <summary>
        /// Text the tree view shows for the node.
        /// </summary>
        public virtual string TreeViewItemName
        {
            get { return string.Empty; }
        }
    }
}
