/*
 * Declares read, create, update and delete of one Counters record that takes no system ID, unlike
 * the per-system SystemCounters.
 */
using ElvoTor.DataModel;

namespace ElvoTor.Transceivers.Interfaces
{
    /// <summary>
    /// The program-wide counters.
    /// </summary>
    public interface ICountersTransceiver
    {
        Counters GetCounters();
        void CreateCounters(Counters counters);
        void UpdateCounters(Counters counters);
        void DeleteCounters();
    }
}
