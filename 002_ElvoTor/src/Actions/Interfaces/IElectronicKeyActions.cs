namespace ElvoTor.Actions.Interfaces
{
    using System;
    using System.Collections.ObjectModel;
    using ElvoTor.DataModel;
    using ElvoTor.UIModel.AuditTrail;
    using ElvoTor.UIModel.CylinderAccesses;

    /// <summary>
    /// Definition of the Electronic key actions.
    /// </summary>
    public interface IElectronicKeyActions
    {
        /// <summary>
        /// Shows the context menu of the electronic key in the ShowContextMenuParameter.
        /// </summary>
        void ShowContextMenu();


        void UpdateDST(DateTime? dstSummer, DateTime? dstWinter);

        ObservableCollection<CylinderAccessItem> GetCylinderAccessesForReports( ElectronicKey electronicKey, bool aSide, bool aSideMechanical, bool bSide, bool bSideMechanical);

        void MarkKeyAsLost(ElectronicKey electronicKey, string message = null);

        void ExportAuditTrailCSV(ObservableCollection<ViewAuditTrailKeyItem> items, ElectronicKey key);
    }
}
