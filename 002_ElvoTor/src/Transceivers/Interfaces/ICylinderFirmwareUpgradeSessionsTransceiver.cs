/*
 * Declares create, list and per-system delete of cylinder firmware upgrade sessions; create
 * returns a session object, and its items are kept through a separate transceiver.
 */
using ElvoTor.DataModel.CylinderFirmwareUpgrade;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Interfaces
{
    /// <summary>
    /// Firmware upgrade sessions of the cylinders.
    /// </summary>
    public interface ICylinderFirmwareUpgradeSessionsTransceiver
    {
        CylinderFirmwareUpgradeSession CreateCylinderFirmwareUpgradeSession(CylinderFirmwareUpgradeSession session);
        ObservableCollection<CylinderFirmwareUpgradeSession> GetCylinderFirmwareUpgradeSessionsBySystem(int idSystem);
        void DeleteCylinderFirmwareUpgradeSessionsBySystem(int idSystem);
    }
}
