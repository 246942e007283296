namespace ElvoTor.Actions.Interfaces
{
    /// <summary>
    /// Definition of the Key group actions.
    /// </summary>
    public interface IKeyGroupActions
    {
        /// <summary>
        /// Shows the context menu of the key group in the ShowContextMenuParameter.
        /// </summary>
        void ShowContextMenu();

        void ShowCard();
    }
}
