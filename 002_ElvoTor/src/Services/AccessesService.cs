using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ElvoTor.Services
{
    public class AccessesService : DataServiceBase<Accesses, AccessesID>, IAccessesService
    {
        #region Members

        private IAccessesTransceiver _transceiver;

        /// <summary>
        /// Two-level lookup: key type, then key id, to one Accesses entry.
        /// </summary>
        private Dictionary<AccessesKeyType, Dictionary<int, DataModel.Accesses>> _dicAccesses;

        #endregion

        #region Constructor

        public AccessesService()
            : base(ListEntityType.Accesses)
        {
            _dicAccesses = new Dictionary<AccessesKeyType, Dictionary<int, DataModel.Accesses>>();
        }

        #endregion

        #region Properties

        private IAccessesTransceiver Transceiver
        {
            get
            {
                if (_transceiver == null)
                {
                    // Resolved on first use rather than in the constructor, and then reused for
                    // every later call.
                    _transceiver = ServiceLocator.Current.GetService<IAccessesTransceiver>();
                }
                return _transceiver;
            }
        }


        #endregion

        #region Public Methods

        /// <summary>
        /// Retrieve the access data for the specified system
        /// </summary>
        /// <param name="idSystem">the system id to retrieve</param>
        /// <returns>the loaded accesses</returns>
        public ObservableCollection<DataModel.Accesses> GetAccessesBySystem(int idSystem)
        {
            LogManager.LogTechnical(LogCategory.AccessesService + " - GetAccessesBySystem()");

            LoadBySystem(idSystem);

            return Entities;
        }

        /// <summary>
        /// Create the new accesses object
        /// </summary>
        /// <param name="idSystem">the system id</param>
        /// <param name="keyType">the access key type</param>
        /// <param name="idKey">the access key id</param>
        /// <returns>the data model object</returns>
        public DataModel.Accesses CreateAccesses(int idSystem, AccessesKeyType keyType, int idKey)
        {
            // Loads first so the new entry joins an already filled cache rather than being dropped
            // by a later load.
            LoadBySystem(idSystem);

            Accesses accesses = new Accesses();
            accesses.IDSystem = idSystem;
            accesses.ID = new AccessesID(keyType, idKey);

            // add to the transceiver
            Transceiver.CreateAccesses(accesses);

            // add into maps
            AddMaps(keyType, idKey, accesses);

            return accesses;
        }

        /// <summary>
        /// Update the accesses data for the given data model
        /// </summary>
        /// <param name="accesses">the data model to save</param>
        public void UpdateAccesses(Accesses accesses)
        {
            LoadBySystem(accesses.IDSystem);

            Transceiver.UpdateAccesses(accesses);
        }

        /// <summary>
        /// Retrieve the accesses data for the given system and link id
        /// </summary>
        /// <param name="idSystem">the system id</param>
        /// <param name="keyType">the key type</param>
        /// <param name="idKey">the key type id</param>
        /// <returns>the data model</returns>
        public Accesses GetAccessesByID(int idSystem, AccessesKeyType keyType, int idKey)
        {
            LoadBySystem(idSystem);

            // Returns null when either the key type or the key id is not mapped.
            return SearchAccesses(keyType, idKey);
        }

        /// <summary>
        /// Delete the accesses object
        /// </summary>
        /// <param name="accesses">the data model</param>
        public void DeleteAccesses(Accesses accesses)
        {
            // Nothing is cached before a load, so there is nothing to remove from the maps; the
            // transceiver delete still always runs.
            if (DataLoaded)
            {
                RemoveMaps(accesses.ID.KeyType, accesses.ID.IDKey, accesses);
            }

            Transceiver.DeleteAccesses(accesses);
        }

        /// <summary>
        /// Clear loaded data
        /// </summary>
        public void Reset(int idSystem, bool forceReload)
        {
            LogManager.LogTechnical(LogCategory.AccessesService + " - Reset()");

            // DataLoaded must be cleared before the optional reload below, otherwise LoadBySystem
            // would return early and keep the old cache.
            DataLoaded = false;

            _dicAccesses.Clear();
            _dicAccesses.Clear();

            // load after cache clear?
            if (forceReload)
            {
                LoadBySystem(idSystem);
            }
            // just clear entities
            else
            {
                // Without a reload, the base list is emptied too so it matches the cleared maps.
                ClearEntities();
            }
        }


        #endregion

        #region Demo Methods

        public void SetDemoAccesses(DataModel.Accesses accesses)
        {
            LogManager.LogTechnical(LogCategory.AccessesService + " - SetDemoAccesses()");

            // No load is triggered; the demo transceiver keeps the accesses too, for the next load.
            Transceiver.CreateAccesses(accesses);
            AddMaps(accesses.ID.KeyType, accesses.ID.IDKey, accesses);
        }


        #endregion

        #region Private Methods

        /// <summary>
        /// Loads accesses from the database by system.
        /// </summary>
        /// <param name="idSystem">the system id to retrieve</param>
        private void LoadBySystem(int idSystem)
        {
            // The cache holds one system only: once loaded, any later idSystem is ignored and the
            // first system's data is returned until Reset is called.
            if (DataLoaded)
            {
                return;
            }

            try
            {
                LogManager.LogTechnical(LogCategory.AccessesService + " - Load Access by System Start");
                LoadingData = true;

                ObservableCollection<Accesses> coll = Transceiver.GetAccessesBySystem(idSystem);

                LogManager.LogTechnical(LogCategory.AccessesService + " - Load Access by System End");
                int count = coll.Count;
                LogManager.LogTechnical(LogCategory.AccessesService + " - Number of Access Retrieved: " + count.ToString());

                // Empties the base list before refilling it, so entries from an earlier load are
                // not listed twice.
                ClearEntities();

                for (int i = 0; i < count; i++)
                {
                    AddMaps(coll[i].ID.KeyType, coll[i].ID.IDKey, coll[i]);
                }

                LogManager.LogTechnical(LogCategory.AccessesService + " - Finish adding Accesses");

                // Set only after every entry is mapped, so if the transceiver or AddMaps throws,
                // the flag stays false and the next call retries the whole load.
                DataLoaded = true;
            }
            finally
            {
                // Runs even when loading fails, so LoadingData never stays true after an
                // exception.
                LoadingData = false;
            }
        }

        /// <summary>
        /// Add the according access to the maps
        /// </summary>
        /// <param name="keyType">the key type</param>
        /// <param name="idKey">the key id</param>
        /// <param name="accesses">the accesses object</param>
        private void AddMaps(AccessesKeyType keyType, int idKey, Accesses accesses)
        {
            // add to base list
            AddEntity(accesses);

            // add to processkey map
            if (!_dicAccesses.TryGetValue(keyType, out Dictionary<int, Accesses> dicAccesses))
            {
                // First entry for this key type creates its inner map.
                Dictionary<int, Accesses> dicKeys = new Dictionary<int, Accesses>();
                dicKeys.Add(idKey, accesses);
                _dicAccesses.Add(keyType, dicKeys);
            }
            else
            {
                // Dictionary.Add throws ArgumentException if this key type already maps idKey;
                // AddEntity above has already run by then, so the base list holds the entry while
                // the map does not.
                dicAccesses.Add(idKey, accesses);
            }
        }

        /// <summary>
        /// Search the accesses object by type and key
        /// </summary>
        /// <param name="keyType">the key type</param>
        /// <param name="idKey">the key id</param>
        /// <returns>the accesses data model</returns>
        private Accesses SearchAccesses(AccessesKeyType keyType, int idKey)
        {
            if (!_dicAccesses.TryGetValue(keyType, out Dictionary<int, Accesses> dicAccesses))
            {
                return null;
            }
            if (!dicAccesses.TryGetValue(idKey, out Accesses accesses))
            {
                return null;
            }
            else
            {
                return accesses;
            }
        }
        
        /// <summary>
        /// Remove the given accesses from the maps
        /// </summary>
        /// <param name="keyType">the key type</param>
        /// <param name="idKey">the id key</param>
        /// <param name="accesses">the accesses</param>
        private void RemoveMaps(AccessesKeyType keyType, int idKey, Accesses accesses)
        {
            // remove from base list
            RemoveEntity(accesses);

            // remove from process key map
            if (!_dicAccesses.TryGetValue(keyType, out Dictionary<int, Accesses> dicAccesses))
            {
                _dicAccesses.Remove(keyType);
            }
            else
            {
                dicAccesses.Remove(idKey);
            }
        }
    

        #endregion
    }
}
