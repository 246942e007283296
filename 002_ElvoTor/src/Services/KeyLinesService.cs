/*
 * Keeps the key lines of a system in the inherited entity cache. Every public method first calls
 * LoadCache, which reads the system's key lines from the transceiver once and sets DataLoaded.
 * Until Reset clears that flag, later calls use the cached lines whatever idSystem they pass.
 * Creates and deletes are saved through the transceiver and then applied to the cache; updates are
 * only saved.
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
    /// Caches the key lines of one system.
    /// </summary>
    public class KeyLinesService : DataServiceBase<KeyLine, int>, IKeyLinesService
    {
        #region Private Fields

        private IKeyLinesTransceiver _transceiver;

        #endregion

        #region Constructor

        public KeyLinesService()
            : base(ListEntityType.KeyList)
        {
        }

        #endregion

        #region Private Properties

        private IKeyLinesTransceiver Transceiver
        {
            get
            {
                if (_transceiver == null)
                    _transceiver = ServiceLocator.Current.GetService<IKeyLinesTransceiver>();
                return _transceiver;
            }
        }

        #endregion

        #region Public Methods

        public ObservableCollection<KeyLine> GetKeyLinesBySystem(int idSystem)
        {
            LoadCache(idSystem);
            return Entities;
        }

        public void UpdateKeyLine(KeyLine keyLine)
        {
            LoadCache(keyLine.IDSystem);
            // The cache is not touched, so it shows the change only when keyLine is the cached
            // instance.
            Transceiver.UpdateKeyLine(keyLine);
        }

        public KeyLine GetKeyLineByID(int idSystem, int idKeyLine)
        {
            LoadCache(idSystem);
            return GetByID(idKeyLine);
        }

        public KeyLine GetKeyLineByExternalID(int idSystem, string externalID)
        {
            LoadCache(idSystem);

            foreach (KeyLine keyLine in Entities)
            {
                // The first line whose IDExternal equals externalID by ordinal comparison is
                // returned; a null externalID matches a null IDExternal.
                if (keyLine.IDExternal == externalID)
                    return keyLine;
            }
            return null;
        }

        public void CreateKeyLine(KeyLine keyLine)
        {
            LoadCache(keyLine.IDSystem);
            Transceiver.CreateKeyLine(keyLine);
            AddEntity(keyLine);
        }

        public void DeleteKeyLine(KeyLine keyLine)
        {
            LoadCache(keyLine.IDSystem);
            Transceiver.DeleteKeyLine(keyLine);
            // Removes the instance passed in rather than one looked up by ID, and only after the
            // transceiver delete returns.
            RemoveEntity(keyLine);
        }

        /// <summary>
        /// With forceReload the cache is rebuilt at once; otherwise it is emptied and refilled on
        /// the next access.
        /// </summary>
        public void Reset(int idSystem, bool forceReload)
        {
            DataLoaded = false;

            if (forceReload)
                LoadCache(idSystem);
            else
                ClearEntities();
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
                ObservableCollection<KeyLine> keyLines = Transceiver.GetKeyLinesBySystem(idSystem);
                LogManager.LogTechnical("KeyLinesService.LoadCache - Loaded " + keyLines.Count.ToString());

                // Cleared before refilling so a reload does not double the lines. DataLoaded is
                // set only after the last line is added, and LoadingData is reset in the finally
                // block even when the transceiver throws.
                ClearEntities();
                foreach (KeyLine keyLine in keyLines)
                    AddEntity(keyLine);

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
