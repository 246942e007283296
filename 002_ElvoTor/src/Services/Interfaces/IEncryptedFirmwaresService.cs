/*
 * Declares an encrypted firmware contract per system: list, create and update single items, look
 * one up by EncryptedFirmwareType, delete all for a system, and reset; no single-item delete is
 * declared.
 */
using ElvoTor.DataModel;
using ElvoTor.Types.EncryptedFirmwares;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IEncryptedFirmwaresService
    {
        bool DataLoaded { get; }
        ObservableCollection<EncryptedFirmware> GetEncryptedFirmwaresBySystem(int idSystem);
        void CreateEncryptedFirmware(EncryptedFirmware encryptedFirmware);
        EncryptedFirmware GetEncryptedFirmwareByType(int idSystem, EncryptedFirmwareType type);
        void UpdateEncryptedFirmware(EncryptedFirmware encryptedFirmware);
        void DeleteEncryptedFirmwaresBySystem(int idSystem);
        void Reset(int idSystem);
    }
}
