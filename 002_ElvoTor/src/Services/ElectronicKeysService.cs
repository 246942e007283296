/*
 * Keeps the electronic keys of a system in the inherited entity cache and, beside it, in
 * _keyGroupElectronicKeysIndex, which files each key by its ID under its IDKeyGroup. LoadCache
 * fills both once per DataLoaded cycle and every public method calls it first, so the idSystem of
 * later calls only counts after Reset. Whatever adds, moves or removes a key in Entities must do
 * the same in the index. CreateElectronicKey, UpdateEntity, DeleteElectronicKey, Reset and
 * LoadCache keep the two in step, and GetElectronicKeysByKeyGroup reads only the index.
 */
using System;
using System.Collections.ObjectModel;
using ElvoTor.DataModel;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Keys;
using ElvoTor.Types.UI;
using ElvoTor.UIModel.EntityStructures;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Services
{
    /// <summary>
    /// Caches the electronic keys of one system, with a second index that groups them by key group.
    /// </summary>
    public class ElectronicKeysService : DataServiceBase<ElectronicKey, int>, IElectronicKeysService
    {
        #region Private Fields

        private IElectronicKeysTransceiver _transceiver;
        private ChildItemIndex<int, int, ElectronicKey> _keyGroupElectronicKeysIndex = new ChildItemIndex<int, int, ElectronicKey>();

        #endregion

        #region Constructor

        public ElectronicKeysService()
            : base(ListEntityType.KeyList)
        {
        }

        #endregion

        #region Private Properties

        private IElectronicKeysTransceiver Transceiver
        {
            get
            {
                if (_transceiver == null)
                    _transceiver = ServiceLocator.Current.GetService<IElectronicKeysTransceiver>();
                return _transceiver;
            }
        }

        #endregion

        #region Public Methods

        public ObservableCollection<ElectronicKey> GetElectronicKeysBySystem(int idSystem)
        {
            LoadCache(idSystem);
            return Entities;
        }

        public ObservableCollection<ElectronicKey> GetElectronicKeysInPossessionBySystem(int idSystem, int idPerson)
        {
            LoadCache(idSystem);
            ObservableCollection<ElectronicKey> results = new ObservableCollection<ElectronicKey>();

            foreach (ElectronicKey electronicKey in Entities)
            {
                // idPerson is not checked, so passing 0 returns every key whose IDKeyHolder is 0.
                if (electronicKey.IDKeyHolder == idPerson)
                    results.Add(electronicKey);
            }
            return results;
        }

        public ObservableCollection<ElectronicKey> GetLostBrokenElectronicKeysBySystem(int idSystem)
        {
            LoadCache(idSystem);
            ObservableCollection<ElectronicKey> results = new ObservableCollection<ElectronicKey>();

            foreach (ElectronicKey electronicKey in Entities)
            {
                if (electronicKey.Status == KeyStatus.Lost || electronicKey.Status == KeyStatus.Broken)
                    results.Add(electronicKey);
            }
            return results;
        }

        public void UpdateElectronicKey(ElectronicKey electronicKey)
        {
            LoadCache(electronicKey.IDSystem);
            // Saved first; UpdateEntity then moves the key in the index if its IDKeyGroup has
            // changed.
            Transceiver.UpdateElectronicKey(electronicKey);
            UpdateEntity(electronicKey);
        }

        public void CreateElectronicKey(ElectronicKey electronicKey)
        {
            LoadCache(electronicKey.IDSystem);
            Transceiver.CreateElectronicKey(electronicKey);
            AddEntity(electronicKey);
            // Filed in the index as well, so GetElectronicKeysByKeyGroup lists the new key without
            // a reload.
            _keyGroupElectronicKeysIndex.AddChildItem(electronicKey.IDKeyGroup, electronicKey.ID, electronicKey);
        }

        public ObservableCollection<ElectronicKey> GetElectronicKeysByKeyGroup(KeyGroup keyGroup)
        {
            LoadCache(keyGroup.IDSystem);
            return _keyGroupElectronicKeysIndex.GetChildren(keyGroup.ID);
        }

        public ElectronicKey GetElectronicKeyByID(int idSystem, int id)
        {
            LoadCache(idSystem);
            return GetByID(id);
        }

        public ElectronicKey GetElectronicKeyByCLIQOIdentity(int idSystem, int group, int uid)
        {
            LoadCache(idSystem);

            foreach (ElectronicKey electronicKey in Entities)
            {
                if (electronicKey.CLIQGroup == group && electronicKey.CLIQUID == uid)
                    return electronicKey;
            }
            return null;
        }

        /// <summary>
        /// An electronic key holds no external ID of its own: it is known outside by its ID.
        /// </summary>
        public ElectronicKey GetElectronicKeyByExternalID(int idSystem, string externalID)
        {
            LoadCache(idSystem);

            foreach (ElectronicKey electronicKey in Entities)
            {
                // The ID's decimal text is compared, so "7" finds key 7 but "07" finds nothing.
                if (electronicKey.ID.ToString() == externalID)
                    return electronicKey;
            }
            return null;
        }

        /// <summary>
        /// With forceReload the cache is rebuilt at once; otherwise it is emptied and refilled on
        /// the next access.
        /// </summary>
        public void Reset(int idSystem, bool forceReload)
        {
            DataLoaded = false;

            // Both branches empty the index along with Entities; with forceReload this happens
            // inside LoadCache.
            if (forceReload)
            {
                LoadCache(idSystem);
            }
            else
            {
                ClearEntities();
                _keyGroupElectronicKeysIndex.Clear();
            }
        }

        /// <summary>
        /// Puts the given instance in the cache in place of the cached key with its ID, and moves it
        /// from the key group it is listed under to its current one. Nothing is written to storage.
        /// </summary>
        public void UpdateEntity(ElectronicKey electronicKey)
        {
            ElectronicKey cached = GetByID(electronicKey.ID);
            if (cached != null)
            {
                // The old group is asked from the index rather than taken from IDKeyGroup, because
                // the caller may already have changed IDKeyGroup on the cached instance. For
                // example, a key filed under group 2 and now set to group 3 is removed from 2 here
                // and added to 3 below.
                _keyGroupElectronicKeysIndex.RemoveChildren(_keyGroupElectronicKeysIndex.GetParentOfChildren(cached), cached.ID);
                // When the caller passed the cached instance itself, Entities already holds it and
                // only the index entry moves.
                if (!ReferenceEquals(cached, electronicKey))
                {
                    RemoveEntity(cached);
                    AddEntity(electronicKey);
                }
            }
            // Runs even when no key with this ID is cached; the key is then listed in the index
            // but not in Entities.
            _keyGroupElectronicKeysIndex.AddChildItem(electronicKey.IDKeyGroup, electronicKey.ID, electronicKey);
        }

        public void DeleteElectronicKey(ElectronicKey electronicKey)
        {
            LoadCache(electronicKey.IDSystem);
            // Deleted in storage first, so if the transceiver throws, both cache and index stay
            // unchanged.
            Transceiver.DeleteElectronicKey(electronicKey);
            // The cached key is looked up by ID because the caller's instance need not be the one
            // held in the cache.
            ElectronicKey cached = GetByID(electronicKey.ID);
            _keyGroupElectronicKeysIndex.RemoveChildren(_keyGroupElectronicKeysIndex.GetParentOfChildren(cached), electronicKey.ID);
            RemoveEntity(cached);
        }

        public ObservableCollection<ElectronicKey> GetRevalidableElectronicKeysBySystem(int idSystem)
        {
            LoadCache(idSystem);
            ObservableCollection<ElectronicKey> results = new ObservableCollection<ElectronicKey>();

            foreach (ElectronicKey electronicKey in Entities)
            {
                if (electronicKey.Revalidable)
                    results.Add(electronicKey);
            }
            return results;
        }

        /// <summary>
        /// Every key of the system gets the revalidation flag and end date, and is saved.
        /// </summary>
        public void UpdateRevalidationEnabledDefaultValue(bool revalidable, int idSystem, DateTime endRevalidation)
        {
            LoadCache(idSystem);

            // Keys are changed in the cache in place and saved one by one. If a save throws,
            // earlier keys are saved, the failing key has the new values only in the cache, and
            // later keys keep their old values.
            foreach (ElectronicKey electronicKey in Entities)
            {
                electronicKey.Revalidable = revalidable;
                electronicKey.EndRevalidation = endRevalidation;
                Transceiver.UpdateElectronicKey(electronicKey);
            }
        }

        #endregion

        #region Helper Methods

        private void LoadCache(int idSystem)
        {
            if (DataLoaded)
                return;

            try
            {
                LoadingData = true;
                ObservableCollection<ElectronicKey> electronicKeys = Transceiver.GetElectronicKeysBySystem(idSystem);
                LogManager.LogTechnical("ElectronicKeysService.LoadCache - Loaded " + electronicKeys.Count.ToString());

                ClearEntities();
                // Cleared along with Entities so a reload never leaves a key filed twice or under
                // a group it has left.
                _keyGroupElectronicKeysIndex.Clear();

                foreach (ElectronicKey electronicKey in electronicKeys)
                {
                    AddEntity(electronicKey);
                    _keyGroupElectronicKeysIndex.AddChildItem(electronicKey.IDKeyGroup, electronicKey.ID, electronicKey);
                }

                // Set only after both stores are filled, so a load that throws leaves the flag
                // false and the next call reloads.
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
