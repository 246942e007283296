/*
 * Keeps the C-Keys of a system in the inherited entity cache and answers queries from it. Every
 * query and write first calls LoadAllCKeys, which fills the cache from the transceiver once and
 * sets DataLoaded. While that flag is set, later calls use the cached keys whatever idSystem they
 * pass, until Reset clears it. Creates, updates and status changes are saved through the
 * transceiver, but only a create adds to the cache, so an update shows in the cache only when the
 * instance passed in is the cached one.
 */
using System.Collections.ObjectModel;
using ElvoTor.DataModel;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Services
{
    /// <summary>
    /// Caches the C-Keys of one system.
    /// </summary>
    public class CKeysService : DataServiceBase<CKey, int>, ICKeysService
    {
        #region Private Fields

        private ICKeysTransceiver _transceiver;

        #endregion

        #region Constructor

        public CKeysService()
            : base(ListEntityType.CKeys)
        {
        }

        #endregion

        #region Private Properties

        private ICKeysTransceiver Transceiver
        {
            get
            {
                if (_transceiver == null)
                    _transceiver = ServiceLocator.Current.GetService<ICKeysTransceiver>();
                return _transceiver;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Asks the transceiver on every call and neither loads nor changes the cache.
        /// </summary>
        public CKey GetCKeyInDatabaseByCLIQOIdentity(int idSystem, int cliqGroup, int cliqUID)
        {
            return Transceiver.GetCKeyByCLIQOIdentity(idSystem, cliqGroup, cliqUID);
        }

        public ObservableCollection<CKey> GetCKeysBySystem(int idSystem)
        {
            LoadAllCKeys(idSystem);
            return Entities;
        }

        /// <summary>
        /// Keys in stock that are neither replacement keys nor the current master key.
        /// </summary>
        public ObservableCollection<CKey> GetCKeysForHandOut(int idSystem)
        {
            LoadAllCKeys(idSystem);
            ObservableCollection<CKey> results = new ObservableCollection<CKey>();

            foreach (CKey cKey in Entities)
            {
                // All three conditions must hold: a master key in stock is left out, and so is a
                // stock key of type Replacement.
                if (cKey.Status == CKeyStatus.InStock && cKey.Type != CKeyType.Replacement && cKey.Type != CKeyType.Master)
                    results.Add(cKey);
            }
            return results;
        }

        public ObservableCollection<CKey> GetCKeysForHandIn(int idSystem)
        {
            LoadAllCKeys(idSystem);
            ObservableCollection<CKey> results = new ObservableCollection<CKey>();

            foreach (CKey cKey in Entities)
            {
                // Only HandedOut keys qualify, and a master key is left out even when it is handed
                // out.
                if (cKey.Status == CKeyStatus.HandedOut && cKey.Type != CKeyType.Master)
                    results.Add(cKey);
            }
            return results;
        }

        public ObservableCollection<CKey> GetCKeysForHandIn(int idSystem, int idPerson)
        {
            ObservableCollection<CKey> results = new ObservableCollection<CKey>();

            // The overload above loads the cache and filters by status; this loop only keeps the
            // keys whose IDUser equals idPerson.
            foreach (CKey cKey in GetCKeysForHandIn(idSystem))
            {
                if (cKey.IDUser == idPerson)
                    results.Add(cKey);
            }
            return results;
        }

        /// <summary>
        /// The keys assigned to the user, whatever their status.
        /// </summary>
        public ObservableCollection<CKey> GetCKeysInPossessionBySystem(int idSystem, int idPerson)
        {
            LoadAllCKeys(idSystem);
            ObservableCollection<CKey> results = new ObservableCollection<CKey>();

            foreach (CKey cKey in Entities)
            {
                // An idPerson of 0 or less gives an empty list, even though keys without a user
                // have IDUser 0.
                if (idPerson > 0 && cKey.IDUser == idPerson)
                    results.Add(cKey);
            }
            return results;
        }

        public void CreateCKey(CKey cKey)
        {
            // Loading first makes the key added below part of a loaded cache, so it is not cleared
            // by the next LoadAllCKeys.
            LoadAllCKeys(cKey.IDSystem);
            Transceiver.CreateCKey(cKey);
            // Added only after the transceiver call returns, so a failed create leaves the cache
            // unchanged.
            AddEntity(cKey);
        }

        public void UpdateCKey(CKey cKey)
        {
            LoadAllCKeys(cKey.IDSystem);
            // The cache is not touched: when cKey is the cached instance the cache already holds
            // the changes, otherwise a cached key with the same ID keeps its old values until
            // Reset.
            Transceiver.UpdateCKey(cKey);
        }

        public CKey GetCKeyByID(int idSystem, int idCKey)
        {
            LoadAllCKeys(idSystem);
            return GetByID(idCKey);
        }

        public CKey GetCKeyByExternalID(int idSystem, string externalIDCKey)
        {
            LoadAllCKeys(idSystem);

            foreach (CKey cKey in Entities)
            {
                if (cKey.IDExternal == externalIDCKey)
                    return cKey;
            }
            return null;
        }

        public void LockCKey(CKey cKey)
        {
            // The status is set before the save, so if UpdateCKey throws, the instance still reads
            // Locked.
            cKey.Status = CKeyStatus.Locked;
            UpdateCKey(cKey);
        }

        /// <summary>
        /// An unlocked key goes back to its user, or to stock when it has none.
        /// </summary>
        public void UnlockCKey(CKey cKey)
        {
            // For example, IDUser 12 gives HandedOut and IDUser 0 gives InStock.
            cKey.Status = cKey.IDUser != 0 ? CKeyStatus.HandedOut : CKeyStatus.InStock;
            UpdateCKey(cKey);
        }

        public void DisableCKey(CKey cKey)
        {
            cKey.Status = CKeyStatus.Disabled;
            UpdateCKey(cKey);
        }

        public void Reset(int idSystem)
        {
            // With the flag cleared, the next query reloads from the transceiver using the
            // idSystem that query passes.
            DataLoaded = false;
            ClearEntities();
        }

        public void LoadAllCKeys(int idSystem)
        {
            if (DataLoaded)
                return;

            try
            {
                LoadingData = true;
                ObservableCollection<CKey> cKeys = Transceiver.GetCKeysBySystem(idSystem);
                LogManager.LogTechnical("CKeysService.LoadAllCKeys - Loaded " + cKeys.Count.ToString());

                // Clearing before refilling keeps a reload from doubling the keys. DataLoaded is
                // set only after every key is added, so a load that throws leaves the flag false
                // and the next call tries again, while the finally block always resets
                // LoadingData.
                ClearEntities();
                foreach (CKey cKey in cKeys)
                    AddEntity(cKey);

                DataLoaded = true;
            }
            finally
            {
                LoadingData = false;
            }
        }

        /// <summary>
        /// Searches the cache only; GetCKeyInDatabaseByCLIQOIdentity asks the database.
        /// </summary>
        public CKey GetCKeyByCLIQOIdentity(int idSystem, int group, int uid)
        {
            LoadAllCKeys(idSystem);

            foreach (CKey cKey in Entities)
            {
                if (cKey.CLIQGroup == group && cKey.CLIQUID == uid)
                    return cKey;
            }
            return null;
        }

        public CKey GetCurrentMasterCKey(int idSystem)
        {
            LoadAllCKeys(idSystem);

            foreach (CKey cKey in Entities)
            {
                if (cKey.Type == CKeyType.Master)
                    return cKey;
            }
            return null;
        }

        #endregion
    }
}
