/*
 * Builds one list of the keys a person holds in a system by merging three sources: C-keys looked
 * up by user ID, and electronic and mechanical keys looked up by person ID, each wrapped in its
 * own adapter type and stored in the base class's entity list. The three private loaders share
 * that list and must run in a fixed order, because only the C-key loader clears it and the other
 * two append to it. The mark-as-lost query builds on the merged list and then re-reads each key's
 * current status from its own service. The possession check bypasses the list and asks the three
 * transceivers directly.
 */
using ElvoTor.Managers.Logs;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeysInPossessionList;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Keys;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;
using System.Collections.ObjectModel;

namespace ElvoTor.Services {
    /// <summary>
    /// Keys in possession list service
    /// </summary>
    public class KeysInPossessionListService : DataServiceBase<KeysInPossessionListItemAdapter, KeysInPossessionListItemID>, IKeysInPossessionListService {
        #region Constructor

        public KeysInPossessionListService() : base(ListEntityType.KeysInPossessionList) {
        }

        #endregion

        #region Class members

        /// <summary>
        /// Mechanical keys service
        /// </summary>
        IMechanicalKeysService mechanicalKeysService = null;
        /// <summary>
        /// C-Keys service
        /// </summary>
        ICKeysService cKeyService = null;
        /// <summary>
        /// Electronic keys service
        /// </summary>
        IElectronicKeysService electronicKeysService = null;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the mechanical key service
        /// </summary>
        IMechanicalKeysService MechanicalKeysService {
            // Resolved through the ServiceLocator on first access and cached in the field, so
            // later reads reuse the same instance; the two properties below follow the same
            // pattern.
            get {
                if (mechanicalKeysService == null) {
                    mechanicalKeysService = ServiceLocator.Current.GetService<IMechanicalKeysService>();
                }
                return mechanicalKeysService;
            }
        }

        /// <summary>
        /// Gets the C-key service
        /// </summary>
        ICKeysService CKeysService {
            get {
                if (cKeyService == null) {
                    cKeyService = ServiceLocator.Current.GetService<ICKeysService>();
                }
                return cKeyService;
            }
        }

        /// <summary>
        /// Gets the electronic key service
        /// </summary>
        IElectronicKeysService ElectronicKeysService {
            get {
                if (electronicKeysService == null) {
                    electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
                }
                return electronicKeysService;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the keys in possession of a person.
        /// </summary>
        /// <param name="idSystem">The system ID</param>
        /// <param name="idPerson">The ID of the person</param>
        /// <returns>The keys in possession</returns>
        public ObservableCollection<KeysInPossessionListItemAdapter> GetKeysInPossessionListBySystem(int idSystem, int idPerson, int idUser) {
            // The order is required: the C-key step clears the entities first, and the electronic
            // and mechanical steps append to them. There is no DataLoaded check here, so every
            // call rebuilds the list from the three services.
            InitCKeysInPossessionList(idSystem, idUser);
            InitElectricKeysInPossessionList(idSystem, idPerson);
            InitMechanicalKeysInPossessionList(idSystem, idPerson);
            return Entities;
        }

        /// <summary>
        /// Keeps only the items whose key is currently InStock or HandedOut, fetching each key
        /// again by its ID. For example, a list of a master C-key, a handed-out electronic key and
        /// a mechanical key in any other status yields just the electronic key. Master C-keys are
        /// always skipped.
        /// </summary>
        public ObservableCollection<KeysInPossessionListItemAdapter> GetKeysInPossessionToMarkAsLostBySystem(int idSystem, int idPerson, int idUser) {
            LogManager.LogTechnical("Getting keys in possession");
            ObservableCollection<KeysInPossessionListItemAdapter> keysInPossessionToMarkAsLostList = new ObservableCollection<KeysInPossessionListItemAdapter>();
            // get the list
            var KeysInPossessionList = GetKeysInPossessionListBySystem(idSystem, idPerson, idUser);
            // get a service ref
            var electricKSer = ServiceLocator.Current.GetService<IElectronicKeysService>();
            // Resolved fresh on each call rather than through the cached properties of this class.
            var mechanicalKSer = ServiceLocator.Current.GetService<IMechanicalKeysService>();
            var cKSer = ServiceLocator.Current.GetService<ICKeysService>();
            // loop list
            for (int idx = 0; idx < KeysInPossessionList.Count; idx++) {
                // if masterkey ignore
                if (KeysInPossessionList[idx].ID.ItemType == KeysInPossessionListItemType.MasterCKey) continue;
                if (KeysInPossessionList[idx].ID.ItemType == KeysInPossessionListItemType.ElectronicKey) {
                    var electricKeyItem = electricKSer.GetElectronicKeyByID(idSystem, KeysInPossessionList[idx].ID.ID);
                    if (electricKeyItem.Status == KeyStatus.InStock || electricKeyItem.Status == KeyStatus.HandedOut)
                        keysInPossessionToMarkAsLostList.Add(KeysInPossessionList[idx]);

                }
                if (KeysInPossessionList[idx].ID.ItemType == KeysInPossessionListItemType.MechanicalKey) {
                    var mechanicalKeyItem = mechanicalKSer.GetMechanicalKeyByID(idSystem, KeysInPossessionList[idx].ID.ID);
                    if (mechanicalKeyItem.Status == KeyStatus.InStock || mechanicalKeyItem.Status == KeyStatus.HandedOut)
                        keysInPossessionToMarkAsLostList.Add(KeysInPossessionList[idx]);

                }
                // Normal and submaster C-keys are checked against CKeyStatus, a separate enum from
                // the KeyStatus used for electronic and mechanical keys.
                if (KeysInPossessionList[idx].ID.ItemType == KeysInPossessionListItemType.NormalCKey || KeysInPossessionList[idx].ID.ItemType == KeysInPossessionListItemType.SubmasterCKey) {
                    var cKeyItem = cKSer.GetCKeyByID(idSystem, KeysInPossessionList[idx].ID.ID);
                    if (cKeyItem.Status == CKeyStatus.InStock || cKeyItem.Status == CKeyStatus.HandedOut)
                        keysInPossessionToMarkAsLostList.Add(KeysInPossessionList[idx]);
                }
            }
            return keysInPossessionToMarkAsLostList;
        }

        /// <summary>
        /// Has the person keys.
        /// </summary>
        /// <param name="idPerson">The ID of the person</param>
        /// <param name="idUser">The user ID</param>
        /// <param name="idSystem">The Id of the system</param>
        /// <returns>True if the person has keys, false otherwise.</returns>
        public bool HasKeysInPossession(int idPerson, int idUser, int idSystem) {
            // Checks short-circuit in a fixed order: electronic, then mechanical, then C-keys,
            // returning true on the first hit. The entity list is neither loaded nor changed.
            LogManager.LogTechnical("Has keys in possession");

            var hasEK = ServiceLocator.Current.GetService<IElectronicKeysTransceiver>().HasElectronicKeysInPossessionByPerson(idPerson, idSystem);
            LogManager.LogTechnical("Has Electric Keys In Possession: " + hasEK.ToString());
            if (hasEK) return true;


            var hasMK = ServiceLocator.Current.GetService<IMechanicalKeysTransceiver>().HasMechanicalKeysInPossessionByPerson(idPerson, idSystem);
            LogManager.LogTechnical("Has Mechanical Keys In Possession: " + hasMK.ToString());
            if (hasMK) return true;

            // C-keys belong to a user rather than a person, so they are only checked for a
            // positive user ID. With idUser 0 and no electronic or mechanical keys, the result is
            // false without querying the C-key transceiver.
            if (idUser > 0) {
                var hasCK = ServiceLocator.Current.GetService<ICKeysTransceiver>().HasCKeysInPossessionByUser(idUser, idSystem);
                LogManager.LogTechnical("Has CKeys In Possession: " + hasCK.ToString());
                if (hasCK) return true;
            }
            return false;
        }

        /// <summary>
        /// Resets the list.
        /// </summary>
        /// <param name="idSystem">The ID of the system</param>
        public void Reset(int idSystem) {
            // Empties the cached list and marks it unloaded. The list is rebuilt on the next call
            // to GetKeysInPossessionListBySystem.
            this.DataLoaded = false;
            this.ClearEntities();
        }

        private void InitCKeysInPossessionList(int idSystem, int idUser) {
            try {
                LoadingData = true;
                // Queried by user ID, unlike the electronic and mechanical loaders, which take the
                // person ID.
                var keys = CKeysService.GetCKeysInPossessionBySystem(idSystem, idUser);
                int count = keys.Count;
                LogManager.LogTechnical("Loaded CKeys in possession: " + count.ToString());
                // This is the only clear in the three-step load. It drops the previous result, so
                // this loader must run before the other two.
                this.ClearEntities();
                for (int idx = 0; idx < count; idx++) {
                    // Every C-key is added with no status filter, whereas broken electronic and
                    // mechanical keys are filtered out below.
                    KeysInPossessionListItemAdapter elem = new KeysInPossessionListItemCKeyAdapter(keys[idx]);
                    this.AddEntity(elem);
                }
            } finally {
                // Runs even if the service call throws. Because each of the three loaders sets and
                // resets LoadingData in turn, the flag drops to false between steps and not only
                // at the end of the whole load.
                LoadingData = false;
            }
        }

        private void InitElectricKeysInPossessionList(int idSystem, int idPerson) {

            try {
                LoadingData = true;
                var keys = ElectronicKeysService.GetElectronicKeysInPossessionBySystem(idSystem, idPerson);
                int count = keys.Count;
                LogManager.LogTechnical("Loaded electric keys in possession: " + count.ToString());

                for (int idx = 0; idx < count; idx++) {
                    KeysInPossessionListItemAdapter elem = new KeysInPossessionListItemElectronicKeyAdapter(keys[idx]);
                    // Broken electronic keys are left out of the list, so they also never reach
                    // the mark-as-lost result.
                    if (elem.Status != KeyStatus.Broken) {
                        this.AddEntity(elem);
                    }
                }
            } finally {
                LoadingData = false;
            }
        }

        private void InitMechanicalKeysInPossessionList(int idSystem, int idPerson) {

            try {
                LoadingData = true;
                var keys = MechanicalKeysService.GetMechanicalKeysInPossessionBySystem(idSystem, idPerson);
                int count = keys.Count;
                LogManager.LogTechnical("Loaded mechanical keys in possession: " + count.ToString());

                for (int idx = 0; idx < count; idx++) {
                    KeysInPossessionListItemAdapter elem = new KeysInPossessionListItemMechanicalKeyAdapter(keys[idx]);
                    if (elem.Status != KeyStatus.Broken) {
                        this.AddEntity(elem);
                    }
                }

                // Set only here, after the last of the three steps has filled the list. If any
                // step throws, the flag is not set by this load. The flag does not stop
                // GetKeysInPossessionListBySystem from reloading.
                DataLoaded = true;
            } finally {
                LoadingData = false;
            }
        }

        #endregion
    }
}
