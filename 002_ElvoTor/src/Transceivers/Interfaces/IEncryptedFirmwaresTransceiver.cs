using ElvoTor.DataModel;

namespace ElvoTor.Transceivers.Interfaces
{
    /// <summary>
    /// Encrypted firmwares kept for the cylinder upgrades.
    /// </summary>
    public interface IEncryptedFirmwaresTransceiver
    {
        EncryptedFirmware CreateEncryptedFirmware(EncryptedFirmware encryptedFirmware);
        void UpdateEncryptedFirmware(EncryptedFirmware encryptedFirmware);
        void DeleteEncryptedFirmwaresBySystem(int idSystem);
    }
}
