/*
 * Caches the cylinder firmware upgrade sessions of a system and passes new sessions to a
 * transceiver resolved lazily from the service locator. Every public read and the create call
 * LoadData, which fetches once and then serves the cached entities until Reset clears DataLoaded.
 * The force flag can bypass that, though every call here uses the default. The cache does not
 * track which idSystem filled it. Lookups by ID search only the cached entities through the
 * inherited GetByID.
 */
using ElvoTor.DataModel.CylinderFirmwareUpgrade;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;
using System.Collections.ObjectModel;

namespace ElvoTor.Services
{
    public class CylinderFirmwareUpgradeSessionsService : DataServiceBase<CylinderFirmwareUpgradeSession, int>, ICylinderFirmwareUpgradeSessionsService
    {
        #region Constructor
        public CylinderFirmwareUpgradeSessionsService()
            : base(ListEntityType.CylinderFirmwareUpgradeSessions) { }
        #endregion

        #region Properties
        /// <summary>
        /// Fetched from ServiceLocator.Current the first time it is needed and kept in _transceiver
        /// afterwards.
        /// </summary>
        private ICylinderFirmwareUpgradeSessionsTransceiver Transceiver
        {
            get
            {
                return _transceiver ?? (_transceiver = ServiceLocator.Current.GetService<ICylinderFirmwareUpgradeSessionsTransceiver>());
            }
        }
        #endregion

        #region ICylinderFirmwareUpgradeSessionService members
        public ObservableCollection<CylinderFirmwareUpgradeSession> GetCylinderFirmwareUpgradeSessionsBySystem(int idSystem)
        {
            LogManager.LogTechnical("CylinderFirmwareUpgradeSessionsService::GetCylinderFirmwareUpgradeSessionsBySystem(...): getting CylinderFirmwareUpgradeSessions ...");

            LoadData(idSystem);

            return Entities;
        }

        /// <summary>
        /// Loading first keeps a first-time fetch from already containing the new session, which
        /// AddEntity would otherwise add a second time. The passed session object itself is what is
        /// added to the cache.
        /// </summary>
        public void CreateCylinderFirmwareUpgradeSession(CylinderFirmwareUpgradeSession session)
        {
            LogManager.LogTechnical("CylinderFirmwareUpgradeSessionsService::CreateCylinderFirmwareUpgradeSession(...): checking if CylinderFirmwareUpgradeSessions must be initialized ...");

            LoadData(session.IDSystem);

            // Save the new session and retrieve the assigned ID
            LogManager.LogTechnical("CylinderFirmwareUpgradeSessionsService::CreateCylinderFirmwareUpgradeSession(...): creating the new CylinderFirmwareUpgradeSession ...");
            Transceiver.CreateCylinderFirmwareUpgradeSession(session);

            // Add the new session to the service collection
            LogManager.LogTechnical("CylinderFirmwareUpgradeSessionsService::CreateCylinderFirmwareUpgradeSession(...): adding the new CylinderFirmwareUpgradeSession ...");
            AddEntity(session);
            LogManager.LogTechnical("CylinderFirmwareUpgradeSessionsService::CreateCylinderFirmwareUpgradeSession(...): CylinderFirmwareUpgradeSession added...");
        }

        /// <summary>
        /// Searches only what LoadData cached, so a session stored by other code after the load is
        /// not visible here until Reset.
        /// </summary>
        public CylinderFirmwareUpgradeSession GetCylinderFirmwareUpgradeSessionByID(int idSystem, int idCylinderFirmwareUpgradeSession)
        {
            LogManager.LogTechnical("CylinderFirmwareUpgradeSessionsService::GetCylinderFirmwareUpgradeSessionByID(...): getting CylinderFirmwareUpgradeSession ...");

            LoadData(idSystem);

            return GetByID(idCylinderFirmwareUpgradeSession);
        }

        /// <summary>
        /// idSystem is not used; the next call reloads from the transceiver.
        /// </summary>
        public void Reset(int idSystem)
        {
            LogManager.LogTechnical("CylinderFirmwareUpgradeSessionsService::Reset(): Reset signaled");
            DataLoaded = false;
            ClearEntities();
        }
        #endregion

        #region Private methods
        private void LoadData(int idSystem, bool force = false)
        {
            // Returns early only when data is loaded and force is false; with force true the
            // entities are refetched and rebuilt.
            if (DataLoaded && !force)
                return;

            try
            {
                LogManager.LogTechnical("CylinderFirmwareUpgradeSessionsService::LoadData(...): loading data in progress...");
                LoadingData = true;

                // Load the data
                ObservableCollection<CylinderFirmwareUpgradeSession> tmpEntities = Transceiver.GetCylinderFirmwareUpgradeSessionsBySystem(idSystem);

                LogManager.LogTechnical("CylinderFirmwareUpgradeSessionsService::LoadData(...): adding collection to the viewsource ...");
                int entitiesCount = tmpEntities.Count;
                LogManager.LogTechnical("CylinderFirmwareUpgradeSessionsService::LoadData(...): CylinderFirmwareUpgradeSessions items to be added: " + entitiesCount);

                // Just in case it was not empty, clear the prior collection
                ClearEntities();

                // Refresh the view by adding element one by one
                for (int i = 0; i < entitiesCount; i++)
                {
                    AddEntity(tmpEntities[i]);
                }

                LogManager.LogTechnical("CylinderFirmwareUpgradeSessionsService::LoadData(...): loading integrity checks done...");

                // Set global references
                DataLoaded = true;
            }
            finally
            {
                // Clears LoadingData whether the fetch succeeds or throws. DataLoaded is set only
                // at the end of the try, so a failure leaves it false.
                LoadingData = false;
            }
        }
        #endregion

        #region Local members
        private ICylinderFirmwareUpgradeSessionsTransceiver _transceiver;
        #endregion
    }
}
