/*
 * Carries one UpgradeFirmwareElementType, set by the constructor; the setter is internal, so only
 * code in this assembly can replace it.
 */
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Types.EncryptedFirmwares;

namespace ElvoTor.Parameters.Firmwares
{
    public class UpgradeFirmwareParameter : ParameterBase
    {
        public UpgradeFirmwareParameter(UpgradeFirmwareElementType elementType)
        {
            ElementType = elementType;
        }

        public UpgradeFirmwareElementType ElementType { get; internal set; }
    }
}
