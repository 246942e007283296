using System.Collections.ObjectModel;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.AuditTrailList;

using ElvoTor.Types.UI;

using ElvoTor.Transceivers.Interfaces;

using ElvoTor.Services.Interfaces;
using ElvoTor.Services.Base;


using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Services
{
    /// <summary>
    /// AuditTrail list service for electronic keys
    /// </summary>
    public class AuditTrailKeysService : DataServiceBase<KeyAuditTrailItem, int>, IAuditTrailKeysService
    {
        #region Private declarations

        /// <summary>
        /// The Transceiver
        /// </summary>
        IAuditTrailKeysTransceiver _transceiver;


        /// <summary>
        /// The currently loaded electronic key ID
        /// </summary>
        private int _loadedElectronicKeyId;


        #endregion
        #region Constructor

        /// <summary>
        /// Caches the audit trail of one electronic key at a time.
        /// </summary>
        public AuditTrailKeysService() : base(ListEntityType.AuditTrailKeys)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the transceiver
        /// </summary>
        private IAuditTrailKeysTransceiver Transceiver
        {
            // Resolved lazily on first access and then reused.
            get { return _transceiver ?? (_transceiver = ServiceLocator.Current.GetService<IAuditTrailKeysTransceiver>()); }
        }


        #endregion

        #region Methods



        /// <summary>
        /// Gets the audit trail for the electronic key
        /// </summary>
        public ObservableCollection<KeyAuditTrailItem> GetAuditTrailByKey(ElectronicKey electronicKey)
        {
            LogManager.LogTechnical(CultureService.GetTranslation(1000407));

            // Forces a fresh fetch on every call, even for the same key.
            DataLoaded = false;
            LoadAuditTrailByKey(electronicKey.IDSystem, electronicKey.ID);

            return Entities;
        }

        /// <summary>
        /// Creates an audit trail item
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public KeyAuditTrailItem CreateAuditTrailItem(KeyAuditTrailItem item)
        {
            LogManager.LogTechnical(CultureService.GetTranslation(1000409));

            // Did the service load the data of a different item while it was 
            // loaded before?
            if (_loadedElectronicKeyId != item.IDElectronicKey)
            {
                // Entries of another key are dropped, but DataLoaded is left as is, so a loaded
                // flag from that key makes the new item be added to an emptied list.
                ClearEntities();
                _loadedElectronicKeyId = item.IDElectronicKey;
            }

            // Create the audit trail item in the database
            LogManager.LogTechnical(CultureService.GetTranslation(1000410));
            KeyAuditTrailItem resultItem = Transceiver.CreateAuditTrailItem(item);

            LogManager.LogTechnical(CultureService.GetTranslation(1000411));
            // A full load already returns the created item, so it is added directly only when the
            // list is current.
            if (!DataLoaded)
            {
                // Load the whole list
                LoadAuditTrailByKey(item.IDSystem, item.IDElectronicKey);
            }
            else
            {
                // Only add the item to the list
                AddEntity(resultItem);
            }


            return resultItem;
        }

        /// <summary>
        /// Deletes the key's audit trail
        /// </summary>
        /// <param name="electronicKey"></param>
        public void DeleteKeyAuditTrail(ElectronicKey electronicKey)
        {
            LogManager.LogTechnical(CultureService.GetTranslation(1000412));

            // Is the audit trail of the key being displayed?
            if (electronicKey.ID == _loadedElectronicKeyId)
            {
                // Only resets the cache when it shows this key's trail; the database delete runs
                // regardless.
                _loadedElectronicKeyId = 0;
                ClearEntities();
                DataLoaded = false;
            }

            // Delete the audit trail of the electronic key in the database
            LogManager.LogTechnical(CultureService.GetTranslation(1000413));
            Transceiver.DeleteKeyAuditTrail(electronicKey.IDSystem, electronicKey.ID);
            LogManager.LogTechnical(CultureService.GetTranslation(1000414));
        }





        /// <summary>
        /// Resets the service
        /// </summary>
        /// <param name="idSystem"></param>
        public void Reset(int idSystem)
        {
            LogManager.LogTechnical(CultureService.GetTranslation(1000415));
            // Clear service state
            _loadedElectronicKeyId = 0;
            DataLoaded = false;

            ClearEntities();
        }

        /// <summary>
        /// Creates an audit trail item for demo purposes 
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public KeyAuditTrailItem CreateDemoAuditTrailItem(KeyAuditTrailItem item)
        {
            // Create the audit trail item in the database
            KeyAuditTrailItem resultItem = Transceiver.CreateAuditTrailItem(item);

            // Only add the item to the list
            AddEntity(resultItem);

            return resultItem;
        }

        #endregion

        #region Private

        /// <summary>
        /// Loads the audit trail for an electronic key
        /// </summary>
        /// <param name="idSystem">The Id of the system</param>
        /// <param name="idKey">The Id of the key</param>
        private void LoadAuditTrailByKey(int idSystem, int idKey)
        {
            // Returns early when loaded; GetAuditTrailByKey clears the flag to force a fetch.
            if (DataLoaded)
            {
                return;
            }

            // On failure DataLoaded stays false and the key is forgotten, so the next access
            // retries.
            try
            {
                LoadingData = true;

                // Get the actual item
                LogManager.LogTechnical(CultureService.GetTranslation(1000416));
                ObservableCollection<KeyAuditTrailItem> items = Transceiver.GetAuditTrailByKey(idSystem, idKey);

                LogManager.LogTechnical(CultureService.GetTranslation(1000417));

                int itemsCount = items.Count;
                LogManager.LogTechnical(CultureService.GetTranslation(1000418) + itemsCount);

                // Extract the results
                ClearEntities();

                for (int i = 0; i < itemsCount; i++)
                {
                    AddEntity(items[i]);
                }

                LogManager.LogTechnical(CultureService.GetTranslation(1000419));

                // Set service state
                _loadedElectronicKeyId = idKey;
                DataLoaded = true;
            }
            catch
            {
                // Zero is the same "no key loaded" value that Reset uses.
                _loadedElectronicKeyId = 0;
                ClearEntities();
                throw;
            }
            finally
            {
                LoadingData = false;
            }
        }

        #endregion








    }
}
