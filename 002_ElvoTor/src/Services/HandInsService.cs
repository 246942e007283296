/*
 * Keeps an in-memory list of hand-ins for one system and passes creates and deletes to the
 * hand-ins transceiver. LoadData fills the list once from the transceiver. After that, every read
 * is served from the cache until Reset clears it and lowers the loaded flag.
 */
using System.Collections.ObjectModel;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.UI;
using ElvoTor.Services.Base;

namespace ElvoTor.Services
{
    public class HandInsService : DataServiceBase<HandIn, int>, IHandInsService
    {
        private IHandInsTransceiver mTransceiver = null;
        public HandInsService() : base(ListEntityType.HandIns)
        {
        }

        /// <summary>
        /// Resolved through the service locator on first use and kept in mTransceiver, so later
        /// calls reuse the same instance.
        /// </summary>
        private IHandInsTransceiver Transceiver
        {
            get
            {
                if (mTransceiver == null)
                {
                    mTransceiver = ServiceLocator.Current.GetService<IHandInsTransceiver>();
                }
                return mTransceiver;
            }
        }

        public ObservableCollection<HandIn> GetHandIns(int idSystem)
        {
            LoadData(idSystem);
            return Entities;
        }

        /// <summary>
        /// LoadData runs first so the list is filled and marked loaded before the new item is
        /// appended. The transceiver call comes before AddEntity, so if the create throws, the list
        /// is left unchanged.
        /// </summary>
        public void CreateHandIn( HandIn handIn )
        {
            LogManager.LogTechnical(Resources.Loc.Create + " " + Resources.Loc.HandIn + ".");
            LoadData( handIn.IDSystem);
            Transceiver.CreateHandIn(handIn);
            AddEntity(handIn);
        }

        public HandIn GetHandInByID( int idSystem, int id )
        {
            LoadData( idSystem);
            return GetByID(id);
        }


        /// <summary>
        /// DataLoaded stays true after ClearEntities, so later reads return the empty list without
        /// fetching again until Reset.
        /// </summary>
        public void DeleteHandInsBySystem( int idSystem )
        {
            LogManager.LogTechnical(Resources.Loc.Delete + " " + Resources.Loc.HandIn + " " + Resources.Loc.By + " " + Resources.Loc.System + ".");
            LoadData( idSystem);
            Transceiver.DeleteHandInsBySystem(idSystem);
            ClearEntities();
        }

        public void Reset(int idSystem)
        {
            DataLoaded = false;
            ClearEntities();
        }

        /// <summary>
        /// Returns at once when data is already loaded, whatever idSystem is passed. The finally
        /// lowers LoadingData even if the transceiver throws; DataLoaded then stays false, so the
        /// next call tries again. ClearEntities runs before the copy so items are never duplicated.
        /// </summary>
        private void LoadData(int idSystem)
        {
            if (DataLoaded)
                return;

            try
            {
                LoadingData = true;
                ObservableCollection<HandIn> handIns = Transceiver.GetHandInsBySystem(idSystem);
                int count = handIns.Count;
                LogManager.LogTechnical(Resources.Loc.Count + " " + Resources.Loc.HandIn + ": " + count.ToString());
                ClearEntities();
                for (int i = 0; i < count; i++)
                    AddEntity(handIns[i]);

                DataLoaded = true;
            }
            finally
            {
                LoadingData = false;
            }
        }
    }
}
