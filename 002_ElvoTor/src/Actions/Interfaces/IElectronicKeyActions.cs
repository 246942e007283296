namespace ElvoTor.Actions.Interfaces
{
    using System;
    using System.Collections.ObjectModel;
    using ElvoTor.DataModel;
    using ElvoTor.DataModel.Lists.KeyList;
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

        /// <summary>
        /// Shows the card of the electronic key in the ShowCardParameter.
        /// </summary>
        void ShowCard();

        void ShowEventLogsCard(ElectronicKey electronicKey);

        void ReadAuditTrail(ElectronicKey electronicKey);

        void ViewAuditTrail(ElectronicKey electronicKey);

        void UpdateDST(DateTime? dstSummer, DateTime? dstWinter);

        ObservableCollection<CylinderAccessItem> GetCylinderAccessesForReports( ElectronicKey electronicKey, bool aSide, bool aSideMechanical, bool bSide, bool bSideMechanical);

        void MarkKeyAsLost(ElectronicKey electronicKey, string message = null);

        /// <summary>
        /// Shows the schedule card of the key of the ShowKeyScheduleCardParameter.
        /// </summary>
        void ShowKeyScheduleCard();

        /// <summary>
        /// Shows the validity card of the key in the ShowCardParameter.
        /// </summary>
        void ShowKeyValidityCard();

        /// <summary>
        /// Shows the time synchronization card of the key in the ShowCardParameter.
        /// </summary>
        void ShowKeySyncTimeCard();

        void ShowRevalidationSettings();

        void ShowSwitchAuditTrailCard();

        void ShowKeyAccessCylinderListReport(ElectronicKey electronicKey);

        void MarkKeyAsBroken(ElectronicKey electronicKey);

        void ReturnToSystem(ElectronicKey electronicKey);

        void DeleteElectronicKey(KeyListItemElectronicKeyAdapter electronicKey);
        void ExportAuditTrailCSV(ObservableCollection<ViewAuditTrailKeyItem> items, ElectronicKey key);
    }
}
