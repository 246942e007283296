/*
 * Wraps the CylinderFirmwareUpgradeSession passed to the constructor, stored as given without a
 * null check; the internal setter lets only code in this assembly swap in another session.
 */
using ElvoTor.DataModel.CylinderFirmwareUpgrade;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Firmwares
{
    public class UpgradeFirmwareSessionParameter : ParameterBase
    {
        public UpgradeFirmwareSessionParameter(CylinderFirmwareUpgradeSession cylinderFirmwareUpgradeSession)
        {
            CylinderFirmwareUpgradeSession = cylinderFirmwareUpgradeSession;
        }

        public CylinderFirmwareUpgradeSession CylinderFirmwareUpgradeSession { get; internal set; }
    }
}
