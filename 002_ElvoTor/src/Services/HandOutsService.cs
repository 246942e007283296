using ElvoTor.Managers.Logs;
using ElvoTor.DataModel;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.HandOutIn;
using ElvoTor.Types.Keys;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Collections.ObjectModel;

namespace ElvoTor.Services {
    /// <summary>
    /// HandOuts list service
    /// </summary>
    public class HandOutsService : DataServiceBase<HandOut, int>, IHandOutsService {
        #region Constructor

        public HandOutsService() : base(ListEntityType.HandOuts) {
        }

        #endregion

        #region Class members

        /// <summary>
        /// HandOuts transceiver
        /// </summary>
        IHandOutsTransceiver transceiver = null;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the handOuts list transceiver
        /// </summary>
        IHandOutsTransceiver Transceiver {
            get {
                if (transceiver == null) {
                    transceiver = ServiceLocator.Current.GetService<IHandOutsTransceiver>();
                }
                return transceiver;
            }
        }



        #endregion

        #region Methods

        /// <summary>
        /// Gets the hand out/in list.
        /// </summary>
        /// <returns>HandIn/Out list</returns>
        public ObservableCollection<HandOut> GetHandOuts(int idSystem) {
            // Returns the cached collection itself, so callers see later adds and clears.
            InitData(idSystem);
            return Entities;
        }

        /// <summary>
        /// Gets hand outs/ins by key/person
        /// </summary>
        /// <param name="idSystem">System ID</param>
        /// <param name="keyType">Key Type</param>
        /// <param name="idKey">ID of the Key</param>
        /// <returns>HandOuts for the given element (Key or Person)</returns>
        public ObservableCollection<HandOut> GetHandOutsByElement(int idSystem, HandOutKeyType keyType, int idKey) {
            LogManager.LogTechnical("GetHandOutsByElement");
            // Keeps only records whose key type and key ID both match; an empty collection means
            // no matches.
            InitData(idSystem);
            ObservableCollection<HandOut> collection = new ObservableCollection<HandOut>();
            int count = this.Entities.Count;
            for (int idx = 0; idx < count; idx++) {
                HandOut ho = Entities[idx];
                if (ho.KeyType == keyType) {
                    if (ho.IDKey == idKey) {
                        collection.Add(ho);
                    }
                }
            }
            return collection;
        }

        /// <summary>
        /// Creates the handOut in the database.
        /// </summary>
        /// <param name="handOut">The handOut to create</param>
        public void CreateHandOut(HandOut handOut) {

            LogManager.LogTechnical("Creating HandOut");
            InitData(handOut.IDSystem);

            // The object is cached only after the transceiver call succeeds, and it is the same
            // object the caller passed in.
            Transceiver.CreateHandOut(handOut);
            AddEntity(handOut);
        }

        /// <summary>
        /// Updates the HandOut
        /// </summary>
        /// <param name="handOut">The handOut to update</param>
        public void UpdateHandOut(HandOut handOut) {

            LogManager.LogTechnical("Updating HandOut");

            InitData(handOut.IDSystem);

            // Cached entries are not replaced; the list keeps the caller's object if it was added
            // through CreateHandOut.
            Transceiver.UpdateHandOut(handOut);
        }

        /// <summary>
        /// Gets the handOut by its ID
        /// </summary>
        /// <param name="id">The handOut ID</param>
        /// <returns>The handOut with the given ID, null if the handOut list contains no handOut with the given ID</returns>
        public HandOut GetHandOutByID(int idSystem, int id) {
            this.InitData(idSystem);
            return this.GetByID(id);
        }

        /// <summary>
        /// Deletes the hand outs of the system
        /// </summary>
        /// <param name="idSystem">The ID of the system</param>
        public void DeleteHandOutsBySystem(int idSystem) {
            LogManager.LogTechnical("DeleteHandOutsBySystem");

            InitData(idSystem);
            // The cache is cleared but stays marked as loaded, so it stays empty until Reset, with
            // no reload from the database.
            Transceiver.DeleteHandOutsBySystem(idSystem);
            this.ClearEntities();
        }

        /// <summary>
        /// Resets the list.
        /// </summary>
        /// <param name="idSystem">The ID of the system</param>
        public void Reset(int idSystem) {
            // idSystem is unused; the next call reloads for whatever system it is given.
            this.DataLoaded = false;
            this.ClearEntities();
        }

        private void InitData(int idSystem) {

            // The cache does not track which system it was loaded for. After it is loaded, calls
            // with another idSystem return the first system's records until Reset is called.
            if (DataLoaded) {
                return;
            }

            try {
                LoadingData = true;
                var handOuts = Transceiver.GetHandOutsBySystem(idSystem);
                int count = handOuts.Count;
                LogManager.LogTechnical("Loaded HandOuts: " + count.ToString());
                this.ClearEntities();
                for (int idx = 0; idx < count; idx++) {
                    this.AddEntity(handOuts[idx]);
                }
                // Set only after a successful load, so a failed fetch is retried on the next call.
                DataLoaded = true;
            } finally {
                LoadingData = false;
            }
        }
        #endregion
    }
}
