namespace ElvoTor.Actions.Interfaces
{
    using System.Collections.ObjectModel;
    using ElvoTor.DataModel;
    using ElvoTor.DataModel.Lists.CylinderList;
    using ElvoTor.Types.Cylinders;
    using ElvoTor.UIModel.AuditTrail;

    /// <summary>
    /// Definition of the Cylinder actions.
    /// </summary>
    public interface ICylinderActions
    {
        /// <summary>
        /// Shows the context menu of the cylinder in the ShowContextMenuParameter.
        /// </summary>
        void ShowContextMenu();

        void ShowCard();

        void ShowEventLogsCard(Cylinder cylinder);

        void ShowSwitchAuditTrailCard(Cylinder cylinder);

        void MarkAsBroken(Cylinder cylinder);

        void MarkAsLost(Cylinder cylinder);

        void ReturnToSystem(Cylinder cylinder);

        bool ReprogramCylinder(Cylinder cylinder);

        void ReadAuditTrail(Cylinder cylinder);

        void ViewAuditTrail(Cylinder cylinder);

        void ExportAuditTrailCSV(ObservableCollection<ViewAuditTrailCylinderItem> items, Cylinder cylinder);

        void ShowCylinderAccessKeyListReport(Cylinder cylinder);

        void CopyCylinderAuthorizations(Cylinder cylinder);

        void CreateCylinder(Cylinder cylinder, CylinderGroup cylinderGroup);

        void CreateMultipleCylinders(int qtyCylinders, CylinderType cylinderType, string name, int initialPoint, int interval, CylinderGroup cylinderGroup);

        void UpdateCylinder(Cylinder cylinder, bool isNewManually, bool statusChanged);

        /// <summary>
        /// Deletes a cylinder and closes the gap it leaves: its group's count, the group's access
        /// slot, and the positions of later items. showMessage false skips both the confirmation
        /// and the success dialog, and updateGroup false suppresses the group-updated message.
        /// </summary>
        void DeleteCylinder(CylinderListItemCylinderAdapter cylinder, bool showMessage = true, bool updateGroup = true);

        /// <summary>
        /// Swaps the cylinder with whatever follows it. That is the next cylinder in its group, the
        /// next loose cylinder, or a whole cylinder group. All writes share one transaction scope,
        /// including those from recursive calls.
        /// </summary>
        void MoveCylinderDown(CylinderListItemAdapter cylinderAdapter, bool showAll);

        /// <summary>
        /// This mirrors MoveCylinderDown in the opposite direction. The transaction scope and fresh
        /// reads are the same.
        /// </summary>
        void MoveCylinderUp(CylinderListItemAdapter cylinderAdapter, bool showAll);

        /// <summary>
        /// Moves the position of the given Cylinder Group one spot up in the cylinder list
        /// </summary>
        void MoveGroupUp(CylinderListItemAdapter cylinderGroupAdapter, bool showAll);

        /// <summary>
        /// Moves the position of the given Cylinder Group one spot down in the cylinder list
        /// </summary>
        void MoveGroupDown(CylinderListItemAdapter cylinderGroupAdapter, bool showAll);

        /// <summary>
        /// Remakes all kind of positions in the cylinder list to eliminate empty spaces and to make sure the database is not corrupted
        /// </summary>
        void RemakeCylinderListPositions(bool auto = false, int idsystem = 0);

        /// <summary>
        /// Removes any invalid external ID from the cylinder list and the Cylinders themselves to eliminate overlaps with other systems
        /// </summary>
        void FixCylinderExternalIDs(bool auto = false);
    }
}
