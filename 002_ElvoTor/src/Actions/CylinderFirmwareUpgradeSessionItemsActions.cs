/*
 * Opens the details dialog for one cylinder firmware upgrade session by registering the session as
 * a parameter and then showing the details card view.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel.CylinderFirmwareUpgrade;

namespace ElvoTor.Actions
{
    public class CylinderFirmwareUpgradeSessionItemsActions : ActionsBase, ICylinderFirmwareUpgradeSessionItemsActions
    {
        public CylinderFirmwareUpgradeSessionItemsActions()
        {
        }

        public void ShowCylinderFirmwareUpgradeSessionItems(CylinderFirmwareUpgradeSession session)
        {
            // The session is registered in ParameterManager before ShowViewDialog is called, so it
            // is already stored when the dialog opens.
            ParameterManager.AddParameter(new Parameters.Firmwares.UpgradeFirmwareSessionParameter(session));
            ViewManager.ShowViewDialog<Views.Firmware.ViewUpgradeFirmwareSessionDetailsCard>(ViewsIds.ViewUpgradeFirmwareSessionDetailsCardId);
        }
    }
}
