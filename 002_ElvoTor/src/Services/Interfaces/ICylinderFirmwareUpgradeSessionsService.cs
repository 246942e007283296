/*
 * Declares a service for cylinder firmware upgrade sessions, listed per system and fetched by
 * system id plus session id; its create method returns nothing, unlike the item service's, and
 * Reset takes a system id.
 */
namespace ElvoTor.Services.Interfaces
{
    using System.Collections.ObjectModel;
    using ElvoTor.DataModel.CylinderFirmwareUpgrade;
    using ElvoTor.Services.Base;

    public interface ICylinderFirmwareUpgradeSessionsService
    {
        ObservableCollection<CylinderFirmwareUpgradeSession> GetCylinderFirmwareUpgradeSessionsBySystem(int idSystem);
        void CreateCylinderFirmwareUpgradeSession(CylinderFirmwareUpgradeSession session);
        CylinderFirmwareUpgradeSession GetCylinderFirmwareUpgradeSessionByID(int idSystem, int idCylinderFirmwareUpgradeSession);

        void Reset(int idSystem);
    }
}
