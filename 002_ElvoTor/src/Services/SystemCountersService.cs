using ElvoTor.DataModel;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Services
{
    /// <summary>
    /// Hands out sequential numbers from one SystemCounters record that is loaded once and kept in
    /// memory until it is written back.
    /// </summary>
    public class SystemCountersService : ServiceBase, ISystemCountersService
    {
        #region Private Fields

        private ISystemCountersTransceiver _transceiver;

        private SystemCounters _systemCounters;
        /// <summary>
        /// Once true, LoadCache never reloads, so later calls keep using the first system's
        /// counters even when a different idSystem is passed.
        /// </summary>
        private bool _dataLoaded;
        private bool _loadingData;

        #endregion

        #region Constructor

        public SystemCountersService()
        {
            DataLoaded = false;
            LoadingData = false;
        }

        #endregion

        #region Private Properties

        private ISystemCountersTransceiver Transceiver
        {
            get
            {
                if (_transceiver == null)
                    _transceiver = ServiceLocator.Current.GetService<ISystemCountersTransceiver>();
                return _transceiver;
            }
        }

        #endregion

        #region Public Properties

        public bool DataLoaded
        {
            get
            {
                return _dataLoaded;
            }
            set
            {
                _dataLoaded = value;
            }
        }

        public bool LoadingData
        {
            get
            {
                return _loadingData;
            }
            set
            {
                _loadingData = value;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the next available ID for a static key
        /// </summary>
        /// <returns>Next available ID for a static key</returns>
        public int GetNextIDKeyLine(int idSystem)
        {
            LogManager.LogTechnical($"GetNextIDKeyLine - Start");
            LoadCache(idSystem);
            // Counters are only raised in memory; nothing is saved until UpdateSystemCounters
            // runs.
            SystemCounters systemCounters = _systemCounters;
            // A post-increment on the shared object, so two calls in a row give consecutive
            // numbers such as 5 then 6.
            int result = systemCounters.NextIDKeyLine++;
            LogManager.LogTechnical($"GetNextIDKeyLine - Result:" + (_systemCounters.NextIDKeyLine - 1).ToString());
            // The counter minus one equals the value taken just before, so this gives the same
            // number as result.
            return _systemCounters.NextIDKeyLine - 1;
        }

        /// <summary>
        /// Gets the next available ID for a mechanical key
        /// </summary>
        /// <returns>Next available ID for a mechanical key</returns>
        public int GetNextIDMechanicalKey(int idSystem)
        {
            LogManager.LogTechnical($"GetNextIDMechanicalKey - Start");
            LoadCache(idSystem);
            SystemCounters systemCounters = _systemCounters;
            int result = systemCounters.NextIDMechanicalKey++;
            LogManager.LogTechnical($"GetNextIDMechanicalKey - Result:" + (_systemCounters.NextIDMechanicalKey - 1).ToString());
            return _systemCounters.NextIDMechanicalKey - 1;
        }

        /// <summary>
        /// Gets the next available ID for a cylinder group
        /// </summary>
        /// <returns>Next available ID for a cylinder group</returns>
        public int GetNextIDCylinderGroup(int idSystem)
        {
            LogManager.LogTechnical($"GetNextIDCylinderGroup - Start");
            LoadCache(idSystem);
            SystemCounters systemCounters = _systemCounters;
            int result = systemCounters.NextIDCylinderGroup++;
            LogManager.LogTechnical($"GetNextIDCylinderGroup - Result:" + (_systemCounters.NextIDCylinderGroup - 1).ToString());
            return _systemCounters.NextIDCylinderGroup - 1;
        }

        /// <summary>
        /// Gets the next available ID for a cylinder
        /// </summary>
        /// <returns>Next available ID for a cylinder</returns>
        public int GetNextIDCylinder(int idSystem)
        {
            LogManager.LogTechnical($"GetNextIDCylinder - Start");
            LoadCache(idSystem);
            SystemCounters systemCounters = _systemCounters;
            int result = systemCounters.NextIDCylinder++;
            LogManager.LogTechnical($"GetNextIDCylinder - Result:" + (_systemCounters.NextIDCylinder - 1).ToString());
            return _systemCounters.NextIDCylinder - 1;
        }

        /// <summary>
        /// Gets the next available ID for a remote programming device
        /// </summary>
        /// <returns>Next available ID for a remote programming device</returns>
        public int GetNextIDRemotePD(int idSystem)
        {
            LogManager.LogTechnical($"GetNextIDRemotePD - Start");
            LoadCache(idSystem);
            SystemCounters systemCounters = _systemCounters;
            int result = systemCounters.NextIDRemotePD++;
            LogManager.LogTechnical($"GetNextIDRemotePD - Result:" + (_systemCounters.NextIDRemotePD - 1).ToString());
            return _systemCounters.NextIDRemotePD - 1;
        }

        /// <summary>
        /// Gets the next available ID for a HandOut
        /// </summary>
        /// <returns>Next available ID for a HandOut</returns>
        public int GetNextIDHandOut(int idSystem)
        {
            LogManager.LogTechnical($"GetNextIDHandOut - Start");
            LoadCache(idSystem);
            SystemCounters systemCounters = _systemCounters;
            int result = systemCounters.NextIDHandOut++;
            LogManager.LogTechnical($"GetNextIDHandOut - Result:" + (_systemCounters.NextIDHandOut - 1).ToString());
            return _systemCounters.NextIDHandOut - 1;
        }

        /// <summary>
        /// Gets the next available ID for a HandIn
        /// </summary>
        /// <returns>Next available ID for a HandIn</returns>
        public int GetNextIDHandIn(int idSystem)
        {
            LogManager.LogTechnical($"GetNextIDHandIn - Start");
            LoadCache(idSystem);
            SystemCounters systemCounters = _systemCounters;
            int result = systemCounters.NextIDHandIn++;
            LogManager.LogTechnical($"GetNextIDHandIn - Result:" + (_systemCounters.NextIDHandIn - 1).ToString());
            return _systemCounters.NextIDHandIn - 1;
        }

        /// <summary>
        /// Gets the next available index for a cylinder access
        /// </summary>
        /// <returns>Next available index for a cylinder access</returns>
        public int GetNextCylinderAccessesIndex(int idSystem)
        {
            LogManager.LogTechnical($"GetNextCylinderAccessesIndex - Start");
            LoadCache(idSystem);
            // Indexes for cylinder accesses come from the same in-memory record and follow the
            // same take-then-raise rule.
            SystemCounters systemCounters = _systemCounters;
            int result = systemCounters.NextCylinderAccessesIndex++;
            LogManager.LogTechnical($"GetNextCylinderAccessesIndex - Result: {(_systemCounters.NextCylinderAccessesIndex - 1)}");
            return _systemCounters.NextCylinderAccessesIndex - 1;
        }

        /// <summary>
        /// Gets the next available ID for a job
        /// </summary>
        /// <returns>Next available ID for a job</returns>
        public int GetNextIDJob(int idSystem)
        {
            LogManager.LogTechnical($"GetNextIDJob - Start");
            LoadCache(idSystem);
            SystemCounters systemCounters = _systemCounters;
            int result = systemCounters.NextIDJob++;
            LogManager.LogTechnical($"GetNextIDJob - Result:" + (_systemCounters.NextIDJob - 1).ToString());
            return _systemCounters.NextIDJob - 1;
        }

        /// <summary>
        /// Gets the next available ID for a person (employee or visitor)
        /// </summary>
        /// <returns>Next available ID for a person (employee or visitor)</returns>
        public int GetNextIDPerson(int idSystem)
        {
            LogManager.LogTechnical($"GetNextIDPerson - Start");
            LoadCache(idSystem);
            SystemCounters systemCounters = _systemCounters;
            // Employees and visitors share this one counter, so their IDs never collide with each
            // other.
            int result = systemCounters.NextIDPerson++;
            LogManager.LogTechnical($"GetNextIDPerson - Result:{_systemCounters.NextIDPerson - 1}");
            return _systemCounters.NextIDPerson - 1;
        }

        /// <summary>
        /// Gets the next available ID for a user
        /// </summary>
        /// <returns>Next available ID for a user</returns>
        public int GetNextIDUser(int idSystem)
        {
            LogManager.LogTechnical($"GetNextIDUser - Start");
            LoadCache(idSystem);
            SystemCounters systemCounters = _systemCounters;
            int result = systemCounters.NextIDUser++;
            LogManager.LogTechnical($"GetNextIDUser - Result:" + (_systemCounters.NextIDUser - 1).ToString());
            return _systemCounters.NextIDUser - 1;
        }

        /// <summary>
        /// Gets the next available ID for a schedule template
        /// </summary>
        /// <returns>Next available ID for a schedule template</returns>
        public int GetNextIDScheduleTemplate(int idSystem)
        {
            LogManager.LogTechnical($"GetNextIDScheduleTemplate - Start");
            LoadCache(idSystem);
            SystemCounters systemCounters = _systemCounters;
            int result = systemCounters.NextIDScheduleTemplate++;
            LogManager.LogTechnical($"GetNextIDScheduleTemplate - Result:" + (_systemCounters.NextIDScheduleTemplate - 1).ToString());
            return _systemCounters.NextIDScheduleTemplate - 1;
        }

        /// <summary>
        /// Gets the next firmware upgrade session ID for a cylinder
        /// </summary>
        /// <returns>Next available ID for a firmware upgrade session</returns>
        public int GetNextIDCylinderFirmwareUpgradeSession(int idSystem)
        {
            LogManager.LogTechnical($"GetNextIDCylinderFirmwareUpgradeSession - Start");
            LoadCache(idSystem);
            SystemCounters systemCounters = _systemCounters;
            int result = systemCounters.NextIDCylinderFirmwareUpgradeSession++;
            LogManager.LogTechnical($"GetNextIDCylinderFirmwareUpgradeSession - Result:" + (_systemCounters.NextIDCylinderFirmwareUpgradeSession - 1).ToString());
            return _systemCounters.NextIDCylinderFirmwareUpgradeSession - 1;
        }

        /// <summary>
        /// Writes the in-memory counters back; skipped when nothing was loaded, so counters set
        /// only through SetDemoSystemCounters are never written.
        /// </summary>
        public void UpdateSystemCounters()
        {
            // Update system counters
            if (DataLoaded)
            {
                LogManager.LogTechnical($"SystemCountersService.UpdateSystemCounters - Start");
                Transceiver.UpdateSystemCounters(_systemCounters);
                LogManager.LogTechnical($"SystemCountersService.UpdateSystemCounters - End");
            }
        }

        /// <summary>
        /// Replaces the counters without setting DataLoaded, so the next GetNext call loads from
        /// storage and overwrites them.
        /// </summary>
        public void SetDemoSystemCounters(SystemCounters systemCounters)
        {
            _systemCounters = systemCounters;
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Loads the counters once; if the transceiver throws, DataLoaded stays false and the next
        /// call tries again.
        /// </summary>
        private void LoadCache(int idSystem)
        {
            if (!DataLoaded)
            {
                try
                {
                    LoadingData = true;
                    LogManager.LogTechnical($"SystemCountersService.LoadCache - Start");
                    _systemCounters = Transceiver.GetSystemCountersBySystem(idSystem);
                    LogManager.LogTechnical($"SystemCountersService.LoadCache - End");
                    DataLoaded = true;
                }
                finally
                {
                    // Cleared in finally so LoadingData never stays set after a failed load.
                    LoadingData = false;
                }
            }
        }

        #endregion
    }
}
