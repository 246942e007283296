namespace ElvoTor.Actions.Interfaces
{
    using System.Collections.ObjectModel;
    using ElvoTor.DataModel;
    using ElvoTor.UIModel.CylinderAccesses;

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

        /// <summary>
        /// The cylinders the key group opens, with the side it opens.
        /// </summary>
        ObservableCollection<CylinderAccessItem> GetCylinderAccesses(KeyGroup keyGroup);
    }
}
