/*
 * Declares what can be done with a mechanical key: show its menu, card and event logs, mark it
 * broken or lost, return it to the system, and create, update or delete keys. It also lists the
 * cylinders a key opens, for reports.
 */
namespace ElvoTor.Actions.Interfaces
{
    using System.Collections.ObjectModel;
    using ElvoTor.UIModel.CylinderAccesses;

    /// <summary>
    /// Definition of the Mechanical key actions.
    /// </summary>
    public interface IMechanicalKeyActions
    {
        /// <summary>
        /// Shows the context menu of the mechanical key in the ShowContextMenuParameter.
        /// </summary>
        void ShowContextMenu();
        void ShowCard();
        void UpdateMechanicalKey(DataModel.MechanicalKey mechanicalKey);
        void ShowEventLogsCard(DataModel.MechanicalKey MechanicalKey);
        void MarkKeyAsBroken(DataModel.MechanicalKey mechanicalKey);
        void ReturnToSystem(DataModel.MechanicalKey mechanicalKey);
        void ShowMechanicalKeyAccessCylinderListReport(DataModel.MechanicalKey mechanicalKey);

        /// <summary>
        /// Deletion takes the key-list adapter of a key, while creation and update take the
        /// data-model key itself.
        /// </summary>
        void DeleteMechanicalKey(DataModel.Lists.KeyList.KeyListItemMechanicalKeyAdapter mechanicalKey);

        void CreateMechanicalKey(DataModel.MechanicalKey mechanicalKey);

        /// <summary>
        /// Creates several keys in one call from a count, a key line ID, a name, a start point and
        /// an interval.
        /// </summary>
        void CreateMultipleMechanicalKey(int qtyMechKeys, int idKeyLine, string name, int initialPoint, int interval);

        void MarkKeyAsLost(DataModel.MechanicalKey mechanicalKey, string message = null);

        ObservableCollection<CylinderAccessItem> GetCylinderAccessesForReports(DataModel.MechanicalKey mechanicalKey, bool aSide, bool bSide);
    }
}
