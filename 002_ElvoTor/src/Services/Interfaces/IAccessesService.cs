/*
 * Declares the accesses service, whose entries are addressed by system id, key type and key id
 * together, as CreateAccesses and GetAccessesByID show; they can also be listed per system,
 * updated and deleted. Reset takes a system id with a forceReload flag, and SetDemoAccesses takes
 * a ready Accesses object.
 */
namespace ElvoTor.Services.Interfaces
{
    using System.Collections.Concurrent;
    using System.Collections.ObjectModel;
    using ElvoTor.DataModel;
    using ElvoTor.Services.Base;
    using ElvoTor.Types.Accesses;

    /// <summary>
    /// IAccessesService
    /// </summary>
    public interface IAccessesService
    {
        /// <summary>
        /// Gets or sets a value indicating whether DataLoaded
        /// </summary>
        bool DataLoaded { get; set; }

        ObservableCollection<Accesses> GetAccessesBySystem(int idSystem);

        Accesses CreateAccesses(int idSystem, AccessesKeyType keyType, int idKey);
        void UpdateAccesses(Accesses accesses);
        Accesses GetAccessesByID(int idSystem, AccessesKeyType keyType, int idKey);
        void DeleteAccesses(Accesses accesses);
        void Reset(int idSystem, bool forceReload);
        void SetDemoAccesses(Accesses accesses);
    }
}
