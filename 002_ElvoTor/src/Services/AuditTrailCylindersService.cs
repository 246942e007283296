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
    /// AuditTrail list service for electronic cylinders
    /// </summary>
    public class AuditTrailCylindersService : DataServiceBase<CylinderAuditTrailItem, int>, IAuditTrailCylindersService
    {
        #region Private declarations

        /// <summary>
        /// The Transceiver
        /// </summary>
        IAuditTrailCylindersTransceiver _transceiver;


        /// <summary>
        /// The currently loaded cylinder ID
        /// </summary>
        private int _loadedCylinderId;


        #endregion
        #region Constructor

        /// <summary>
        /// Caches the audit trail of one cylinder at a time.
        /// </summary>
        public AuditTrailCylindersService() : base(ListEntityType.AuditTrailCylinders)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the transceiver
        /// </summary>
        private IAuditTrailCylindersTransceiver Transceiver
        {
            get { return _transceiver ?? (_transceiver = ServiceLocator.Current.GetService<IAuditTrailCylindersTransceiver>()); }
        }


        #endregion

        #region Methods



        /// <summary>
        /// Gets the audit trail for the cylinder
        /// </summary>
        public ObservableCollection<CylinderAuditTrailItem> GetAuditTrailByCylinder(Cylinder cylinder)
        {
            LogManager.LogTechnical(CultureService.GetTranslation(1000422));

            // Always refetches, even for the cylinder already shown.
            DataLoaded = false;
            LoadAuditTrailByCylinder(cylinder.IDSystem, cylinder.ID);

            return Entities;
        }

        /// <summary>
        /// Creates an audit trail item
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public CylinderAuditTrailItem CreateAuditTrailItem(CylinderAuditTrailItem item)
        {
            LogManager.LogTechnical(CultureService.GetTranslation(1000423));

            // Did the service load the data of a different item while it was 
            // loaded before?
            if (_loadedCylinderId != item.IDCylinder)
            {
                // Drops another cylinder's entries without clearing DataLoaded, so a set flag
                // leads to adding the new item to the emptied list.
                ClearEntities();
                _loadedCylinderId = item.IDCylinder;
            }

            // Create the audit trail item in the database
            LogManager.LogTechnical(CultureService.GetTranslation(1000424));
            CylinderAuditTrailItem resultItem = Transceiver.CreateAuditTrailItem(item);

            LogManager.LogTechnical(CultureService.GetTranslation(1000425));
            // A full load already contains the created item, so it is only added when the list is
            // current.
            if (!DataLoaded)
            {
                // Load the whole list
                LoadAuditTrailByCylinder(item.IDSystem, item.IDCylinder);
            }
            else
            {
                // Only add the item to the list
                AddEntity(resultItem);
            }


            return resultItem;
        }

        /// <summary>
        /// Deletes the cylinder's audit trail
        /// </summary>
        /// <param name="cylinder"></param>
        public void DeleteCylinderAuditTrail(Cylinder cylinder)
        {
            LogManager.LogTechnical(CultureService.GetTranslation(1000426));

            // Is the audit trail of the cylinder being displayed?
            if (cylinder.ID == _loadedCylinderId)
            {
                // Resets the cache only when it shows this cylinder's trail.
                _loadedCylinderId = 0;
                ClearEntities();
                DataLoaded = false;
            }

            // Delete the audit trail of the electronic cylinder in the database
            LogManager.LogTechnical(CultureService.GetTranslation(1000427));
            Transceiver.DeleteCylinderAuditTrail(cylinder.IDSystem, cylinder.ID);
            LogManager.LogTechnical(CultureService.GetTranslation(1000428));
        }





        /// <summary>
        /// Resets the service
        /// </summary>
        /// <param name="idSystem"></param>
        public void Reset(int idSystem)
        {
            LogManager.LogTechnical(CultureService.GetTranslation(1000429));
            // Clear service state
            _loadedCylinderId = 0;
            DataLoaded = false;

            ClearEntities();
        }

        /// <summary>
        /// Creates an audit trail item for demo purposes
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public CylinderAuditTrailItem CreateDemoAuditTrailItem(CylinderAuditTrailItem item)
        {
            // Create the audit trail item in the database
            CylinderAuditTrailItem resultItem = Transceiver.CreateAuditTrailItem(item);

            // Just add the item to the list
            AddEntity(resultItem);

            return resultItem;
        }

        #endregion

        #region Private

        /// <summary>
        /// Loads the audit trail for a cylinder
        /// </summary>
        /// <param name="idSystem"></param>
        /// <param name="idCylinder"></param>
        private void LoadAuditTrailByCylinder(int idSystem, int idCylinder)
        {
            // Returns early when loaded; GetAuditTrailByCylinder clears the flag first.
            if (DataLoaded)
            {
                return;
            }

            try
            {
                LoadingData = true;

                // Get the actual item
                LogManager.LogTechnical(CultureService.GetTranslation(1000430));
                ObservableCollection<CylinderAuditTrailItem> items = Transceiver.GetAuditTrailByCylinder(idSystem, idCylinder);

                LogManager.LogTechnical(CultureService.GetTranslation(1000431));

                int itemsCount = items.Count;
                LogManager.LogTechnical(CultureService.GetTranslation(1000432) + itemsCount);

                // Extract the results
                ClearEntities();

                for (int i = 0; i < itemsCount; i++)
                {
                    AddEntity(items[i]);
                }

                LogManager.LogTechnical(CultureService.GetTranslation(1000433));

                // Set service state
                _loadedCylinderId = idCylinder;
                DataLoaded = true;
            }
            catch
            {
                // Zero marks no cylinder loaded, matching Reset; DataLoaded stays false so the
                // next access retries.
                _loadedCylinderId = 0;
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
