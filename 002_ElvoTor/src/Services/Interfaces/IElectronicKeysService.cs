/*
 * Declares the electronic key store contract per system: listing all keys, keys held by a person,
 * lost or broken keys and revalidable keys, lookup by id, CLIQ group/uid or external id, create,
 * update and delete, and a bulk update of revalidation defaults.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IElectronicKeysService
    {
        bool DataLoaded { get; set; }
        ObservableCollection<ElectronicKey> GetElectronicKeysBySystem(int idSystem);
        ObservableCollection<ElectronicKey> GetElectronicKeysInPossessionBySystem(int idSystem, int idPerson);
        ObservableCollection<ElectronicKey> GetLostBrokenElectronicKeysBySystem(int idSystem);
        void UpdateElectronicKey(ElectronicKey electronicKey);
        void CreateElectronicKey(ElectronicKey electronicKey);
        ObservableCollection<ElectronicKey> GetElectronicKeysByKeyGroup(KeyGroup keyGroup);
        ElectronicKey GetElectronicKeyByID(int idSystem, int id);
        ElectronicKey GetElectronicKeyByCLIQOIdentity(int idSystem, int group, int uid);
        ElectronicKey GetElectronicKeyByExternalID(int idSystem, string externalID);
        void Reset(int idSystem, bool forceReload);
        void UpdateEntity(ElectronicKey electronicKey);
        void DeleteElectronicKey(ElectronicKey electronicKey);
        ObservableCollection<ElectronicKey> GetRevalidableElectronicKeysBySystem(int idSystem);
        /// <summary>
        /// Takes a System.DateTime end value together with the revalidable flag and a system id.
        /// </summary>
        void UpdateRevalidationEnabledDefaultValue(bool revalidable, int idSystem, System.DateTime endRevalidation);
    }
}
