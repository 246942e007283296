using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    /// <summary>
    /// Data service for the locking systems held in the database.
    /// </summary>
    public interface ISystemsService
    {
        bool DataLoaded { get; set; }
        ObservableCollection<SystemData> GetSystems();
        SystemData GetSystemByID(int idSystem);
        /// <summary>
        /// Reads the system from the database rather than from the cache.
        /// </summary>
        SystemData GetSystemInDatabaseBySystemNumber(string systemNumber);
        bool ExistsSystemInDatabaseBySystemNumber(string systemNumber);
        /// <summary>
        /// Creates the system under a new ID and returns it.
        /// </summary>
        SystemData CreateSystem(SystemData system);
        /// <summary>
        /// Creates the system under the ID it carries.
        /// </summary>
        void CreateSystemExtended(SystemData system);
        void DeleteSystem(int idSystem);
        void Reset();
    }
}
