namespace ElvoTor.Actions.Interfaces
{
    using ElvoTor.DataModel;

    /// <summary>
    /// Definition of the Key line actions.
    /// </summary>
    public interface IKeyLineActions
    {
        /// <summary>
        /// Shows the context menu of the key line in the ShowContextMenuParameter.
        /// </summary>
        void ShowContextMenu();

        void ShowCard();

        void DeleteKeyLine(DataModel.Lists.KeyList.KeyListItemKeyLineAdapter keyLine);

        void CreateKeyLine(KeyLine keyLine);
    }
}
