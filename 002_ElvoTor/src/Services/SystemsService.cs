/*
 * Holds all systems in memory, loaded once from the transceiver and then served from the cache.
 * Create and delete write to the database before they update the cache. Lookups by system number
 * go straight to the transceiver and never touch the cache. Reset empties the cache so the next
 * read loads it again.
 */
using System.Collections.ObjectModel;
using ElvoTor.DataModel;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Services
{
    /// <summary>
    /// Caches the locking systems of the database. In demo mode the cache is the only store: the
    /// demo transceiver reads its systems from here, so DataLoaded is set before the first read.
    /// </summary>
    public class SystemsService : DataServiceBase<SystemData, int>, ISystemsService
    {
        #region Private Fields

        private ISystemsTransceiver _transceiver;

        #endregion

        #region Constructor

        public SystemsService()
            : base(ListEntityType.Systems)
        {
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// The transceiver is fetched from the service locator on first use and then kept.
        /// </summary>
        private ISystemsTransceiver Transceiver
        {
            get
            {
                if (_transceiver == null)
                    _transceiver = ServiceLocator.Current.GetService<ISystemsTransceiver>();
                return _transceiver;
            }
        }

        #endregion

        #region Public Methods

        public ObservableCollection<SystemData> GetSystems()
        {
            LoadCache();
            return Entities;
        }

        public SystemData GetSystemByID(int idSystem)
        {
            LoadCache();
            return GetByID(idSystem);
        }

        public SystemData GetSystemInDatabaseBySystemNumber(string systemNumber)
        {
            return Transceiver.GetSystemBySystemNumber(systemNumber);
        }

        public bool ExistsSystemInDatabaseBySystemNumber(string systemNumber)
        {
            return Transceiver.ExistsSystemBySystemNumber(systemNumber);
        }

        public SystemData CreateSystem(SystemData system)
        {
            LoadCache();
            // The object the transceiver returns is what gets cached, not the argument.
            SystemData created = Transceiver.CreateSystem(system);
            AddEntity(created);
            return created;
        }

        public void CreateSystemExtended(SystemData system)
        {
            LoadCache();
            Transceiver.CreateSystemExtended(system);
            // The argument itself is cached here, because this transceiver call returns nothing.
            AddEntity(system);
        }

        public void DeleteSystem(int idSystem)
        {
            LoadCache();
            Transceiver.DeleteSystem(idSystem);

            // The system is looked up after the database delete; an ID that is not in the cache is
            // simply skipped.
            SystemData system = GetByID(idSystem);
            if (system != null)
                RemoveEntity(system);
        }

        public void Reset()
        {
            DataLoaded = false;
            ClearEntities();
        }

        #endregion

        #region Helper Methods

        private void LoadCache()
        {
            // Because of the LoadingData check, a nested call made during the fetch returns at
            // once with the current entities instead of fetching again. This matters when the
            // transceiver reads back from this service.
            if (DataLoaded || LoadingData)
                return;

            try
            {
                LoadingData = true;
                ObservableCollection<SystemData> systems = Transceiver.GetSystems();
                LogManager.LogTechnical("SystemsService.LoadCache - Loaded " + systems.Count.ToString());

                ClearEntities();
                foreach (SystemData system in systems)
                    AddEntity(system);

                // The flag is set only after a full load; if the fetch throws, it stays false and
                // the next read tries again.
                DataLoaded = true;
            }
            finally
            {
                LoadingData = false;
            }
        }

        #endregion
    }
}
