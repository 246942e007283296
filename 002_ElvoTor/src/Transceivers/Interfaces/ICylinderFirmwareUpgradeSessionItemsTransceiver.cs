/*
 * Declares storage of the items of cylinder firmware upgrade sessions; items are listed per
 * session but deleted only per system.
 */
using ElvoTor.DataModel.CylinderFirmwareUpgrade;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Interfaces
{
    /// <summary>
    /// Cylinders of a firmware upgrade session.
    /// </summary>
    public interface ICylinderFirmwareUpgradeSessionItemsTransceiver
    {
        CylinderFirmwareUpgradeSessionItem CreateCylinderFirmwareUpgradeSessionItem(CylinderFirmwareUpgradeSessionItem item);
        /// <summary>
        /// Needs both the system ID and the session ID; no call deletes the items of a single
        /// session.
        /// </summary>
        ObservableCollection<CylinderFirmwareUpgradeSessionItem> GetCylinderFirmwareUpgradeSessionItemsBySession(int idSystem, int idCylinderFirmwareUpgradeSession);
        void DeleteCylinderFirmwareUpgradeSessionItemsBySystem(int idSystem);
    }
}
