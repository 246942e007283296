/*
 * Keeps encrypted firmware records for one system in an in-memory map keyed by firmware type, and
 * sends create, update and delete calls to the encrypted-firmware transceiver before mirroring
 * each one in that map. The get, create, update and delete methods all call LoadData first.
 * LoadData does its work only while DataLoaded is false: it empties the map and sets the flag.
 * After that, the map changes only through those writes and Reset.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.EncryptedFirmwares;
using ElvoTor.Utils.DependencyInjection;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ElvoTor.Services
{
    public class EncryptedFirmwaresService : IEncryptedFirmwaresService
    {
        #region Fields
        /// <summary>
        /// Stays null until the LogManager property below resolves it from the service locator, so
        /// read it through that property.
        /// </summary>
        private ILogManager logManager;
        private IEncryptedFirmwaresTransceiver encryptedFirmwaresTransceiver;

        private bool _loadingData = false;
        private bool _dataLoaded = false;

        /// <summary>
        /// Holds at most one record per EncryptedFirmwareType: create refuses a second record of a
        /// type that is already present, while update overwrites it.
        /// </summary>
        private Dictionary<EncryptedFirmwareType, EncryptedFirmware> _cachedEncryptedFirmwaresByTypes = new Dictionary<EncryptedFirmwareType, EncryptedFirmware>();
        #endregion

        #region Constructors
        public EncryptedFirmwaresService()
        {
            DataLoaded = false;
        }
        #endregion

        #region Properties
        private ILogManager LogManager
        {
            get
            {
                if (logManager == null)
                {
                    logManager = ServiceLocator.Current.GetService<ILogManager>();
                }
                return logManager;
            }
        }

        private IEncryptedFirmwaresTransceiver Transceiver
        {
            get
            {
                if (encryptedFirmwaresTransceiver == null)
                {
                    encryptedFirmwaresTransceiver = ServiceLocator.Current.GetService<IEncryptedFirmwaresTransceiver>();
                }
                return encryptedFirmwaresTransceiver;
            }
        }

        public bool DataLoaded
        {
            get { return _dataLoaded; }
            set { _dataLoaded = value; }
        }
        #endregion

        #region Methods
        public ObservableCollection<EncryptedFirmware> GetEncryptedFirmwaresBySystem(int idSystem)
        {
            LogManager.LogTechnical("EncryptedFirmwaresService.GetEncryptedFirmwaresBySystem");

            LoadData(idSystem);

            // Copies the current map values into a new collection, so adding or removing items on
            // the result leaves the map unchanged; item order follows the dictionary's
            // enumeration.
            return new ObservableCollection<EncryptedFirmware>(_cachedEncryptedFirmwaresByTypes.Values.ToList());
        }

        public void CreateEncryptedFirmware(EncryptedFirmware encryptedFirmware)
        {
            LogManager.LogTechnical("EncryptedFirmwaresService.CreateEncryptedFirmware");

            LoadData(encryptedFirmware.IDSystem);

            LogManager.LogTechnical("EncryptedFirmwaresService.CreateEncryptedFirmware - BEFORE DB INSERTION");

            Transceiver.CreateEncryptedFirmware(encryptedFirmware);

            LogManager.LogTechnical("EncryptedFirmwaresService.CreateEncryptedFirmware - AFTER DB INSERTION");

            // The transceiver call has already returned by this point. If the map already has this
            // Type, Dictionary.Add throws ArgumentException and the map keeps the old record. If
            // the transceiver throws, this line is never reached.
            _cachedEncryptedFirmwaresByTypes.Add(encryptedFirmware.Type, encryptedFirmware);
        }

        public void UpdateEncryptedFirmware(EncryptedFirmware encryptedFirmware)
        {
            LogManager.LogTechnical("EncryptedFirmwaresService.UpdateEncryptedFirmware");

            LoadData(encryptedFirmware.IDSystem);

            Transceiver.UpdateEncryptedFirmware(encryptedFirmware);

            // The indexer inserts the record when its Type is missing and replaces it otherwise,
            // so an update of a new type adds it to the map.
            _cachedEncryptedFirmwaresByTypes[encryptedFirmware.Type] = encryptedFirmware;

            LogManager.LogTechnical("EncryptedFirmwaresService.UpdateEncryptedFirmware - FINISH");
        }

        public EncryptedFirmware GetEncryptedFirmwareByType(int idSystem, EncryptedFirmwareType type)
        {
            LogManager.LogTechnical("EncryptedFirmwaresService.GetEncryptedFirmwareByType");

            LoadData(idSystem);

            EncryptedFirmware encryptedFirmware;
            // A missing type is not an error: TryGetValue leaves the out variable at its default,
            // and that value is returned.
            _cachedEncryptedFirmwaresByTypes.TryGetValue(type, out encryptedFirmware);

            return encryptedFirmware;
        }

        public void DeleteEncryptedFirmwaresBySystem(int idSystem)
        {
            LogManager.LogTechnical("EncryptedFirmwaresService.DeleteEncryptedFirmwaresBySystem");

            LoadData(idSystem);

            LogManager.LogTechnical("EncryptedFirmwaresService.DeleteBySystem - BEFORE DB DELETION");

            Transceiver.DeleteEncryptedFirmwaresBySystem(idSystem);

            LogManager.LogTechnical("EncryptedFirmwaresService.DeleteBySystem - AFTER DB DELETION");

            // Runs only after the transceiver call returns, so a delete that throws leaves the map
            // as it was.
            _cachedEncryptedFirmwaresByTypes.Clear();
        }

        /// <summary>
        /// idSystem is not used; the reset applies to whatever the map currently holds.
        /// </summary>
        public void Reset(int idSystem)
        {
            LogManager.LogTechnical("EncryptedFirmwaresService.Reset");

            DataLoaded = false;

            _cachedEncryptedFirmwaresByTypes.Clear();
        }
        #endregion

        #region Private methods
        private void LoadData(int idSystem)
        {
            // This guard makes loading run once per reset; it does not compare idSystem with the
            // system loaded before.
            if (DataLoaded)
            {
                return;
            }
            try
            {
                _loadingData = true;
                LogManager.LogTechnical("EncryptedFirmwaresService.LoadData");

                // The collection starts empty and nothing is added to it. Size below is therefore
                // 0, the loop does not run, and the map ends up empty.
                ObservableCollection<EncryptedFirmware> encryptedFirmwares = new ObservableCollection<EncryptedFirmware>();

                LogManager.LogTechnical("EncryptedFirmwaresService.LoadData - Starting with an empty 'EncryptedFirmwares' list");

                int size = encryptedFirmwares.Count;

                LogManager.LogTechnical("EncryptedFirmwaresService.LoadData - Found 'EncryptedFirmwares' in DB, Count = " + size);

                _cachedEncryptedFirmwaresByTypes.Clear();

                for (int i = 0; i < size; ++i)
                {
                    _cachedEncryptedFirmwaresByTypes.Add(encryptedFirmwares[i].Type, encryptedFirmwares[i]);
                }

                LogManager.LogTechnical("EncryptedFirmwaresService.LoadData - Finished 'EncryptedFirmwares' loading");

                // Set only after the map is rebuilt; if anything above throws, the flag stays
                // false and the next call runs LoadData again.
                DataLoaded = true;
            }
            finally
            {
                _loadingData = false;
            }
        }
        #endregion
    }
}
