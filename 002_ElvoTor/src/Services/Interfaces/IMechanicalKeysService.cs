using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    /// <summary>
    /// Data service for the mechanical keys of a system, grouped by key line.
    /// </summary>
    public interface IMechanicalKeysService
    {
        bool DataLoaded { get; set; }
        ObservableCollection<MechanicalKey> GetMechanicalKeysBySystem(int idSystem);
        ObservableCollection<MechanicalKey> GetMechanicalKeysByKeyLine(KeyLine keyLine);
        /// <summary>
        /// Only the keys held by the given person.
        /// </summary>
        ObservableCollection<MechanicalKey> GetMechanicalKeysInPossessionBySystem(int idSystem, int idPerson);
        MechanicalKey GetMechanicalKeyByID(int idSystem, int id);
        void CreateMechanicalKey(MechanicalKey mechanicalKey);
        void UpdateMechanicalKey(MechanicalKey mechanicalKey);
        void DeleteMechanicalKey(MechanicalKey mechanicalKey);
        /// <summary>
        /// Drops the key from the cache only.
        /// </summary>
        void RemoveMechanicalKeyFromMemory(MechanicalKey mechanicalKey);
        /// <summary>
        /// Whether the key line the key was last placed under is idKeyLine.
        /// </summary>
        bool WasMechanicalAssignedToKeyLine(int idSystem, int idMechanicalKey, int idKeyLine);
        /// <summary>
        /// The key line the key was placed under before it was last saved with another one.
        /// </summary>
        int GetPreviousAssignedKeyLine(MechanicalKey mechanicalKey);
        /// <summary>
        /// Moves the key from the old key line's list to the new one's.
        /// </summary>
        void ChangeParentKeyLine(int idSystem, MechanicalKey mechanicalKey, int idOldKeyLine, int idNewKeyLine);
        void Reset(int idSystem, bool forceReload);
    }
}
