/*
 * Declares a service for the items of a cylinder firmware upgrade session: they are listed per
 * session object, created one at a time with the created item returned, and reset per system id.
 */
namespace ElvoTor.Services.Interfaces
{
    using System.Collections.ObjectModel;
    using ElvoTor.DataModel.CylinderFirmwareUpgrade;
    using ElvoTor.Services.Base;

    public interface ICylinderFirmwareUpgradeSessionItemsService
    {
        ObservableCollection<CylinderFirmwareUpgradeSessionItem> GetCylinderFirmwareUpgradeSessionItemsBySession(CylinderFirmwareUpgradeSession session);
        CylinderFirmwareUpgradeSessionItem CreateCylinderFirmwareUpgradeSessionItem(CylinderFirmwareUpgradeSessionItem item);

        void Reset(int idSystem);
    }
}
