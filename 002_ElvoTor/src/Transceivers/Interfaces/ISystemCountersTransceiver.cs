/*
 * Declares access to a single SystemCounters record per system ID, alongside the global Counters
 * record that takes no system ID.
 */
using ElvoTor.DataModel;

namespace ElvoTor.Transceivers.Interfaces
{
    /// <summary>
    /// Counters kept per system.
    /// </summary>
    public interface ISystemCountersTransceiver
    {
        SystemCounters GetSystemCountersBySystem(int idSystem);
        void CreateSystemCounters(SystemCounters systemCounters);
        void UpdateSystemCounters(SystemCounters systemCounters);
        void DeleteSystemCountersBySystem(int idSystem);
    }
}
