/*
 * Keeps one system's mechanical keys in memory, plus an index from key-line ID to the keys listed
 * under that line. Every public read or write first calls LoadCache, which fetches from the
 * transceiver only while DataLoaded is false. Create and delete change the database first and then
 * the cache, and update changes only the database. The key-line index is filled when a key is
 * added, and after that it changes only through ChangeParentKeyLine.
 */
using System.Collections.ObjectModel;
using ElvoTor.DataModel;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.UI;
using ElvoTor.UIModel.EntityStructures;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Services
{
    /// <summary>
    /// Caches the mechanical keys of one system, with a second index that groups them by key line.
    /// </summary>
    public class MechanicalKeysService : DataServiceBase<MechanicalKey, int>, IMechanicalKeysService
    {
        #region Private Fields

        private IMechanicalKeysTransceiver _transceiver;
        /// <summary>
        /// The keys by the key line they are listed under; a key moves only through
        /// ChangeParentKeyLine, so it is still listed under its old key line after it is saved with
        /// a new one.
        /// </summary>
        private ChildItemIndex<int, int, MechanicalKey> _keyLineMechanicalKeysIndex = new ChildItemIndex<int, int, MechanicalKey>();

        #endregion

        #region Constructor

        public MechanicalKeysService()
            : base(ListEntityType.KeyList)
        {
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// The transceiver is fetched from the service locator the first time it is needed and then
        /// reused for the life of this service.
        /// </summary>
        private IMechanicalKeysTransceiver Transceiver
        {
            get
            {
                if (_transceiver == null)
                    _transceiver = ServiceLocator.Current.GetService<IMechanicalKeysTransceiver>();
                return _transceiver;
            }
        }

        #endregion

        #region Public Methods

        public ObservableCollection<MechanicalKey> GetMechanicalKeysBySystem(int idSystem)
        {
            LoadCache(idSystem);
            // This returns the cached collection itself, so keys added or removed later by this
            // service also appear in it.
            return Entities;
        }

        public ObservableCollection<MechanicalKey> GetMechanicalKeysByKeyLine(KeyLine keyLine)
        {
            LoadCache(keyLine.IDSystem);
            // Only the key line's ID is looked up; its IDSystem serves only to make sure the cache
            // is filled.
            return _keyLineMechanicalKeysIndex.GetChildren(keyLine.ID);
        }

        public ObservableCollection<MechanicalKey> GetMechanicalKeysInPossessionBySystem(int idSystem, int idPerson)
        {
            LoadCache(idSystem);
            // A new collection is built on every call, so it is a snapshot that does not follow
            // later changes to the cache.
            ObservableCollection<MechanicalKey> results = new ObservableCollection<MechanicalKey>();

            foreach (MechanicalKey mechanicalKey in Entities)
            {
                if (mechanicalKey.IDKeyHolder == idPerson)
                    results.Add(mechanicalKey);
            }
            return results;
        }

        public MechanicalKey GetMechanicalKeyByID(int idSystem, int id)
        {
            LoadCache(idSystem);
            return GetByID(id);
        }

        public void CreateMechanicalKey(MechanicalKey mechanicalKey)
        {
            // The cache is filled before the create, so that on a first load the new key is not
            // read from the database and then added a second time by AddToCache.
            LoadCache(mechanicalKey.IDSystem);
            Transceiver.CreateMechanicalKey(mechanicalKey);
            AddToCache(mechanicalKey);
        }

        public void UpdateMechanicalKey(MechanicalKey mechanicalKey)
        {
            LoadCache(mechanicalKey.IDSystem);
            // Only the database is written; the cache keeps the instance it already holds.
            Transceiver.UpdateMechanicalKey(mechanicalKey);
        }

        public void DeleteMechanicalKey(MechanicalKey mechanicalKey)
        {
            LoadCache(mechanicalKey.IDSystem);
            Transceiver.DeleteMechanicalKey(mechanicalKey);
            // The key leaves memory only after the database delete returns, so a failed delete
            // leaves the cache as it was.
            RemoveMechanicalKeyFromMemory(mechanicalKey);
        }

        public void RemoveMechanicalKeyFromMemory(MechanicalKey mechanicalKey)
        {
            // The cached instance is used instead of the argument because the index is searched
            // for that stored object to find its key line.
            MechanicalKey cached = GetByID(mechanicalKey.ID);
            _keyLineMechanicalKeysIndex.RemoveChildren(_keyLineMechanicalKeysIndex.GetParentOfChildren(cached), mechanicalKey.ID);
            RemoveEntity(cached);
        }

        public bool WasMechanicalAssignedToKeyLine(int idSystem, int idMechanicalKey, int idKeyLine)
        {
            LoadCache(idSystem);
            MechanicalKey cached = GetByID(idMechanicalKey);
            // This compares against the line in the index rather than the key's current IDKeyLine,
            // so it reports the old line until ChangeParentKeyLine runs; an unknown key ID gives
            // false.
            return cached != null && _keyLineMechanicalKeysIndex.GetParentOfChildren(cached) == idKeyLine;
        }

        public int GetPreviousAssignedKeyLine(MechanicalKey mechanicalKey)
        {
            LoadCache(mechanicalKey.IDSystem);
            // This gives the line the index still lists the key under, which is the idOldKeyLine
            // that ChangeParentKeyLine expects.
            return _keyLineMechanicalKeysIndex.GetParentOfChildren(GetByID(mechanicalKey.ID));
        }

        public void ChangeParentKeyLine(int idSystem, MechanicalKey mechanicalKey, int idOldKeyLine, int idNewKeyLine)
        {
            LoadCache(idSystem);
            // The key is removed from the old line before it is added to the new one, so it ends
            // up listed under a single line.
            _keyLineMechanicalKeysIndex.RemoveChildren(idOldKeyLine, mechanicalKey.ID);
            _keyLineMechanicalKeysIndex.AddChildItem(idNewKeyLine, mechanicalKey.ID, mechanicalKey);
        }

        /// <summary>
        /// With forceReload the cache is rebuilt at once; otherwise it is emptied and refilled on
        /// the next access.
        /// </summary>
        public void Reset(int idSystem, bool forceReload)
        {
            // The flag is cleared first so that LoadCache below does not return early.
            DataLoaded = false;

            if (forceReload)
            {
                LoadCache(idSystem);
            }
            else
            {
                // The cache is only emptied here; the next public call finds DataLoaded false and
                // loads it again.
                ClearCache();
            }
        }

        #endregion

        #region Helper Methods

        private void LoadCache(int idSystem)
        {
            // The idSystem is ignored once the cache is loaded. For example, after system 1 is
            // loaded, a call for system 2 still returns system 1's keys until Reset is called.
            if (DataLoaded)
                return;

            try
            {
                LoadingData = true;
                ObservableCollection<MechanicalKey> mechanicalKeys = Transceiver.GetMechanicalKeysBySystem(idSystem);
                LogManager.LogTechnical("MechanicalKeysService.LoadCache - Loaded " + mechanicalKeys.Count.ToString());

                // The old contents are cleared only after the fetch succeeds, so a failed fetch
                // leaves them in place.
                ClearCache();
                foreach (MechanicalKey mechanicalKey in mechanicalKeys)
                    AddToCache(mechanicalKey);

                // The flag is set last: if the fetch or an add throws, it stays false and the next
                // call tries again.
                DataLoaded = true;
            }
            finally
            {
                // This runs in finally so the loading flag is cleared whether the load succeeded
                // or threw.
                LoadingData = false;
            }
        }

        private void AddToCache(MechanicalKey mechanicalKey)
        {
            AddEntity(mechanicalKey);
            // The key is indexed under the key line it has at this moment; later changes to its
            // IDKeyLine do not reach the index.
            _keyLineMechanicalKeysIndex.AddChildItem(mechanicalKey.IDKeyLine, mechanicalKey.ID, mechanicalKey);
        }

        private void ClearCache()
        {
            ClearEntities();
            // Both collections are cleared together so the index never lists keys that are gone
            // from Entities.
            _keyLineMechanicalKeysIndex.Clear();
        }

        #endregion
    }
}
