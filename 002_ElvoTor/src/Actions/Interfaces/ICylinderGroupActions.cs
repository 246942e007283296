namespace ElvoTor.Actions.Interfaces
{
    using ElvoTor.DataModel.Lists.CylinderList;

    /// <summary>
    /// Definition of the Cylinder group actions.
    /// </summary>
    public interface ICylinderGroupActions
    {
        /// <summary>
        /// A group can only be deleted once it has no cylinders. With showMessage false, the
        /// confirmation and success dialogs are skipped, but the blocking dialog and error dialogs
        /// still appear.
        /// </summary>
        void DeleteCylinderGroup(CylinderListItemCylinderGroupAdapter cylinderGroup, bool showMessage = true);
    }
}
