/*
 * Opens the dialog card that lists cylinder firmware upgrade sessions; no parameter is passed.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;

namespace ElvoTor.Actions
{
    public class CylinderFirmwareUpgradeSessionsActions : ActionsBase, ICylinderFirmwareUpgradeSessionsActions
    {
        public CylinderFirmwareUpgradeSessionsActions()
        {
        }

        public void ShowCylinderFirmwareUpgradeSessions()
        {
            // The dialog is identified by both its view type and
            // ViewsIds.ViewUpgradeFirmwareSessionsCardId.
            ViewManager.ShowViewDialog<Views.Firmware.ViewUpgradeFirmwareSessionsCard>(ViewsIds.ViewUpgradeFirmwareSessionsCardId);
        }
    }
}
