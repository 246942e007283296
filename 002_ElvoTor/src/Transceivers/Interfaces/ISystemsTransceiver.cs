/*
 * Declares storage of systems, which can be found by numeric ID or by their string system number.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Interfaces
{
    /// <summary>
    /// Locking systems stored in the database.
    /// </summary>
    public interface ISystemsTransceiver
    {
        ObservableCollection<SystemData> GetSystems();
        SystemData GetSystemByID(int idSystem);
        SystemData GetSystemBySystemNumber(string systemNumber);
        bool ExistsSystemBySystemNumber(string systemNumber);
        /// <summary>
        /// Returns only the version, as an int, for the system with the given number;
        /// ExistsSystemBySystemNumber answers whether such a system exists.
        /// </summary>
        int GetSystemVersionBySystemNumber(string systemNumber);
        int CountSystems();
        SystemData CreateSystem(SystemData system);
        SystemData CreateSystemExtended(SystemData system);
        void DeleteSystem(int idSystem);
    }
}
