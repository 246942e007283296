/*
 * Caches the items of a single cylinder firmware upgrade session and remembers which session they
 * belong to in _loadedSessionID. GetCylinderFirmwareUpgradeSessionItemsBySession goes back to the
 * transceiver on every call, because LoadData here has no DataLoaded guard.
 * CreateCylinderFirmwareUpgradeSessionItem first drops the cache when the item belongs to another
 * session. It then saves the item through the transceiver and either loads the whole session or
 * appends the saved item. A failed load rolls the service back to an empty, unloaded state before
 * the exception reaches the caller.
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
    public class CylinderFirmwareUpgradeSessionItemsService : DataServiceBase<CylinderFirmwareUpgradeSessionItem, int>, ICylinderFirmwareUpgradeSessionItemsService
    {
        #region Constructor
        public CylinderFirmwareUpgradeSessionItemsService()
            : base(ListEntityType.CylinderFirmwareUpgradeSessionItems) { }
        #endregion

        #region Properties
        private ICylinderFirmwareUpgradeSessionItemsTransceiver Transceiver
        {
            get
            {
                return _transceiver ?? (_transceiver = ServiceLocator.Current.GetService<ICylinderFirmwareUpgradeSessionItemsTransceiver>());
            }
        }
        #endregion

        #region ICylinderFirmwareUpgradeSessionItemsService members
        /// <summary>
        /// Every call refetches the session's items, keyed by both session.IDSystem and session.ID.
        /// </summary>
        public ObservableCollection<CylinderFirmwareUpgradeSessionItem> GetCylinderFirmwareUpgradeSessionItemsBySession(CylinderFirmwareUpgradeSession session)
        {
            LogManager.LogTechnical("CylinderFirmwareUpgradeSessionItemsService::GetCylinderFirmwareUpgradeSessionItemsBySession(...): getting CylinderFirmwareUpgradeSessionItems ...");

            LoadData(session.IDSystem, session.ID);

            return Entities;
        }

        public CylinderFirmwareUpgradeSessionItem CreateCylinderFirmwareUpgradeSessionItem(CylinderFirmwareUpgradeSessionItem item)
        {
            LogManager.LogTechnical("CylinderFirmwareUpgradeSessionItemsService::CreateCylinderFirmwareUpgradeSessionItem(...): checking the loaded session ...");

            // Keeps items of two sessions out of one cache: with session 3 loaded, an item for
            // session 4 clears the entities and sets _loadedSessionID to 4.
            if (_loadedSessionID != item.IDSession)
            {
                ClearEntities();
                _loadedSessionID = item.IDSession;
            }

            // Save the new item and retrieve the assigned ID
            LogManager.LogTechnical("CylinderFirmwareUpgradeSessionItemsService::CreateCylinderFirmwareUpgradeSessionItem(...): creating the new CylinderFirmwareUpgradeSessionItem ...");
            // The item returned by the transceiver, not the argument, is what gets cached and
            // returned to the caller.
            CylinderFirmwareUpgradeSessionItem createdItem = Transceiver.CreateCylinderFirmwareUpgradeSessionItem(item);

            LogManager.LogTechnical("CylinderFirmwareUpgradeSessionItemsService::CreateCylinderFirmwareUpgradeSessionItem(...): adding the new CylinderFirmwareUpgradeSessionItem");
            // When nothing is loaded, the load runs after the save so the fetched list already
            // includes the new item; adding createdItem as well would list it twice.
            if (!DataLoaded)
            {
                // Initialize the items from the database if not already done
                LoadData(item.IDSystem, item.IDSession);
            } else {
                // Add the new item to the service collection
                AddEntity(createdItem);
            }

            return createdItem;
        }

        /// <summary>
        /// idSystem is not used; zeroing _loadedSessionID means the next create sees a different
        /// session ID unless the item's IDSession is 0.
        /// </summary>
        public void Reset(int idSystem)
        {
            LogManager.LogTechnical("CylinderFirmwareUpgradeSessionItemsService::Reset(): Reset signaled");
            _loadedSessionID = 0;
            DataLoaded = false;
            ClearEntities();
        }
        #endregion

        #region Private methods
        private void LoadData(int idSystem, int idCylinderFirmwareUpgradeSession)
        {
            try
            {
                LoadingData = true;

                LogManager.LogTechnical("CylinderFirmwareUpgradeSessionItemsService::LoadData(...): loading CylinderFirmwareUpgradeSessionItems in progress...");

                // Load the items
                ObservableCollection<CylinderFirmwareUpgradeSessionItem> tmpEntities = Transceiver.GetCylinderFirmwareUpgradeSessionItemsBySession(idSystem, idCylinderFirmwareUpgradeSession);

                LogManager.LogTechnical("CylinderFirmwareUpgradeSessionItemsService::LoadData(...): adding collection to the viewsource ...");
                int entitiesCount = tmpEntities.Count;
                LogManager.LogTechnical("CylinderFirmwareUpgradeSessionItemsService::LoadData(...): CylinderFirmwareUpgradeSessionItems items to be added: " + entitiesCount);

                // Just in case it was not empty, clear the prior collection
                ClearEntities();

                // Refresh the view by adding element one by one
                for (int i = 0; i < entitiesCount; i++)
                {
                    AddEntity(tmpEntities[i]);
                }

                LogManager.LogTechnical("CylinderFirmwareUpgradeSessionItemsService::LoadData(...): CylinderFirmwareUpgradeSessionItems loading done...");

                // Set global references
                _loadedSessionID = idCylinderFirmwareUpgradeSession;
                DataLoaded = true;
            }
            catch
            {
                // Undoes any partial refill and marks the cache unloaded. The rethrow then passes
                // the original exception on with its stack trace.
                _loadedSessionID = 0;
                DataLoaded = false;
                ClearEntities();
                throw;
            }
            finally
            {
                // LoadingData is lowered on both the success and the failure path.
                LoadingData = false;
            }
        }
        #endregion

        #region Local members
        private ICylinderFirmwareUpgradeSessionItemsTransceiver _transceiver;
        private int _loadedSessionID = 0;
        #endregion
    }
}
