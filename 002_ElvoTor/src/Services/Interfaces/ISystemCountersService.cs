/*
 * Declares per-system counters that yield the next ID for key lines, mechanical keys, cylinder
 * groups, cylinders, remote devices, hand-ins, jobs, persons and schedule templates, plus the next
 * cylinder accesses index.
 */
using ElvoTor.DataModel;

namespace ElvoTor.Services.Interfaces
{
    /// <summary>
    /// Hands out the next free IDs of a system; UpdateSystemCounters stores them.
    /// </summary>
    public interface ISystemCountersService
    {
        bool DataLoaded { get; set; }
        int GetNextIDKeyLine(int idSystem);
        int GetNextIDMechanicalKey(int idSystem);
        int GetNextIDCylinderGroup(int idSystem);
        int GetNextIDCylinder(int idSystem);
        int GetNextIDRemotePD(int idSystem);
        int GetNextIDHandIn(int idSystem);
        int GetNextCylinderAccessesIndex(int idSystem);
        int GetNextIDJob(int idSystem);
        int GetNextIDPerson(int idSystem);
        int GetNextIDScheduleTemplate(int idSystem);
        /// <summary>
        /// Takes no idSystem, unlike every GetNext method.
        /// </summary>
        void UpdateSystemCounters();
        void SetDemoSystemCounters(SystemCounters systemCounters);
    }
}
