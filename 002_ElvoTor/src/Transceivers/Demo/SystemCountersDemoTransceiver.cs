/*
 * Keeps one SystemCounters object per system in memory for demo mode. Reading a system that has
 * none creates and stores a fresh set with every next ID at 1, so the read itself adds an entry.
 * Create and update both overwrite the entry keyed by the object's IDSystem.
 */
using ElvoTor.DataModel;
using ElvoTor.Transceivers.DatabaseTransceivers;
using ElvoTor.Transceivers.Interfaces;
using System.Collections.Generic;

namespace ElvoTor.Transceivers.Demo
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for the SystemCounters class in demo mode: keeps each system's
    /// counters in memory, starting every counter of a system without counters at 1.
    /// </summary>
    public class SystemCountersDemoTransceiver : SystemCountersTransceiver, ISystemCountersTransceiver
    {
        /// <summary>
        /// Keyed by system ID; the stored object is returned as is, so changes a caller makes to it
        /// are seen by later reads without calling update.
        /// </summary>
        private readonly Dictionary<int, SystemCounters> _systemCounters = new Dictionary<int, SystemCounters>();

        public SystemCountersDemoTransceiver() : base()
        {

        }

        public override SystemCounters GetSystemCountersBySystem(int idSystem)
        {
            // For example, the first Get for system 5 stores counters all at 1. After
            // UpdateSystemCounters sets NextIDPerson to 4, Get returns 4. After
            // DeleteSystemCountersBySystem(5), Get starts again at 1.
            if (!_systemCounters.TryGetValue(idSystem, out SystemCounters systemCounters))
            {
                systemCounters = new SystemCounters
                {
                    IDSystem = idSystem, NextIDCKey = 1, NextIDCylinder = 1, NextIDCylinderGroup = 1, NextIDCylinderFirmwareUpgradeSession = 1,
                    NextCylinderAccessesIndex = 1, NextIDElectronicKey = 1, NextIDHandIn = 1, NextIDHandOut = 1, NextIDJob = 1, NextIDKeyLine = 1,
                    NextIDMechanicalKey = 1, NextIDPerson = 1, NextIDRemotePD = 1, NextIDScheduleTemplate = 1, NextIDUser = 1
                };
                _systemCounters[idSystem] = systemCounters;
            }

            return systemCounters;
        }

        public override void CreateSystemCounters(SystemCounters systemCounters)
        {
            // The indexer overwrites counters already stored for that system, so create and update
            // behave the same.
            _systemCounters[systemCounters.IDSystem] = systemCounters;
        }

        public override void UpdateSystemCounters(SystemCounters systemCounters)
        {
            _systemCounters[systemCounters.IDSystem] = systemCounters;
        }

        public override void DeleteSystemCountersBySystem(int idSystem)
        {
            // Removing an unknown system does nothing and does not throw.
            _systemCounters.Remove(idSystem);
        }
    }

    // @endcond
}
