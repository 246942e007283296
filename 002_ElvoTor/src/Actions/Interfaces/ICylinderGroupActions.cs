namespace ElvoTor.Actions.Interfaces
{
    using System.Collections.ObjectModel;
    using ElvoTor.DataModel;
    using ElvoTor.DataModel.Lists.CylinderList;
    using ElvoTor.UIModel.Cylinders;

    /// <summary>
    /// Definition of the Cylinder group actions.
    /// </summary>
    public interface ICylinderGroupActions
    {
        /// <summary>
        /// Shows the context menu of the cylinder group in the ShowContextMenuParameter.
        /// </summary>
        void ShowContextMenu();

        void ShowCard();

        ObservableCollection<CylinderInCylinderGroupItem> GetUngroupedCylinders(int idSystem);

        ObservableCollection<CylinderInCylinderGroupItem> GetGroupedAndUngroupedCylinders(CylinderGroup cylinderGroup);

        bool CreateCylinderGroup(CylinderGroup cylinderGroup, ObservableCollection<CylinderInCylinderGroupItem> MappedAndUnmappedCylinders);

        bool UpdateCylinderGroup(CylinderGroup cylinderGroup, ObservableCollection<CylinderInCylinderGroupItem> MappedAndUnmappedCylinders);

        /// <summary>
        /// A group can only be deleted once it has no cylinders. With showMessage false, the
        /// confirmation and success dialogs are skipped, but the blocking dialog and error dialogs
        /// still appear.
        /// </summary>
        void DeleteCylinderGroup(CylinderListItemCylinderGroupAdapter cylinderGroup, bool showMessage = true);
    }
}
