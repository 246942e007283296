/*
 * Serves one system's remote PD records from the DataServiceBase entity list, fetching them
 * through the remote PD transceiver on the first call after construction or Reset. Each lookup and
 * write calls LoadData first, which returns at once while DataLoaded is true. Lookups scan the
 * cached list. Writes go to the transceiver, and only create also adds to the list.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.RemotePDs;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;
using System.Collections.ObjectModel;

namespace ElvoTor.Services
{
    public class RemotePDsService : DataServiceBase<RemotePD, int>, IRemotePDsService
    {
        #region Fields
        private IRemotePDsTransceiver encryptedFirmwaresTransceiver;
        #endregion

        #region Constructors
        public RemotePDsService()
            : base(ListEntityType.RemotePDs)
        {
        }
        #endregion

        #region Properties
        private IRemotePDsTransceiver Transceiver
        {
            get
            {
                if (encryptedFirmwaresTransceiver == null)
                {
                    encryptedFirmwaresTransceiver = ServiceLocator.Current.GetService<IRemotePDsTransceiver>();
                }
                return encryptedFirmwaresTransceiver;
            }
        }
        #endregion

        #region Methods
        public ObservableCollection<RemotePD> GetRemotePDsBySystem(int idSystem)
        {
            LoadData(idSystem);

            return Entities;
        }

        public ObservableCollection<RemotePD> GetActiveRemotePDsBySystem(int idSystem)
        {
            LogManager.LogTechnical("RemotePDsService.GetRemotePDsBySystem");

            LoadData(idSystem);

            ObservableCollection<RemotePD> remotePDs = new ObservableCollection<RemotePD>();
            // Keeps only entities whose Status equals RemotePDStatus.Active, in a new collection,
            // so adding to the result leaves Entities unchanged.
            for(int i = 0; i < Entities.Count; ++i)
            {
                if(Entities[i].Status == RemotePDStatus.Active)
                {
                    remotePDs.Add(Entities[i]);
                }
            }

            return remotePDs;
        }

        public void UpdateRemotePD(RemotePD remotePD)
        {
            LogManager.LogTechnical("RemotePDsService.Update");

            LoadData(remotePD.IDSystem);

            // Only the transceiver is called; the cached list is not touched here.
            Transceiver.UpdateRemotePD(remotePD);
        }

        public RemotePD GetRemotePDByID(int idSystem, int idRemotePD)
        {
            LogManager.LogTechnical("RemotePDsService.GetRemotePDByID");

            LoadData(idSystem);

            return GetByID(idRemotePD);
        }

        public RemotePD GetRemotePDByGRUID(int idSystem, int gr, int uid)
        {
            LogManager.LogTechnical("RemotePDsService.GetRemotePDByGRUID");

            LoadData(idSystem);
            
            // Linear scan that returns the first entity matching both CLIQGroup == gr and CLIQUID
            // == uid. For example, gr 2 with uid 5 skips entities with group 2 and uid 4, or group
            // 3 and uid 5. Returns null when nothing matches.
            int size = Entities.Count;
            for (int i = 0; i < size; ++i)
            {
                RemotePD remotePD = Entities[i];
                if(remotePD.CLIQGroup == gr)
                {
                    if(remotePD.CLIQUID == uid)
                    {
                        return remotePD;
                    }
                }
            }
            return null;
        }

        public RemotePD GetRemotePDByExternalID(int idSystem, string externalID)
        {
            LogManager.LogTechnical("RemotePDsService.GetRemotePDByExternalID");

            LoadData(idSystem);

            int size = Entities.Count;
            for (int i = 0; i < size; ++i)
            {
                RemotePD remotePD = Entities[i];
                // String == compares ordinally and is case-sensitive, so "ab1" does not match
                // "AB1". A null externalID matches an entity whose IDExternal is null.
                if (remotePD.IDExternal == externalID)
                {
                    return remotePD;
                }
            }
            return null;
        }

        public void CreateRemotePD(RemotePD remotePD)
        {
            LogManager.LogTechnical("RemotePDsService.Create");

            LoadData(remotePD.IDSystem);

            // The entity enters the cache before the transceiver call, so if that call throws, the
            // cache still holds the new record.
            AddEntity(remotePD);

            Transceiver.CreateRemotePD(remotePD);
        }

        public void Reset(int idSystem, bool forceReload)
        {
            // Clearing the flag first is required: while it is still true, the LoadData call below
            // would return without fetching.
            DataLoaded = false;

            if (forceReload)
            {
                LoadData(idSystem);
            }
            else
            {
                // Without a reload, the list is emptied now and refilled by LoadData on the next
                // call, for that call's idSystem.
                ClearEntities();
            }
        }
        #endregion

        #region Private methods
        private void LoadData(int idSystem)
        {
            if (DataLoaded)
            {
                return;
            }
            try
            {
                LoadingData = true;

                ObservableCollection<RemotePD> remotePDs = Transceiver.GetRemotePDsBySystem(idSystem);

                int size = remotePDs.Count;

                LogManager.LogTechnical("RemotePDsService.LoadData - Found 'RemotePDs' in DB, Count = " + size);

                // Old entities are dropped before the fetched ones are added, so nothing from an
                // earlier load remains.
                ClearEntities();

                for (int i = 0; i < size; ++i)
                {
                    AddEntity(remotePDs[i]);
                }

                // Reached only when the fetch and the copy succeed. After an exception the flag
                // stays false, the finally block still resets LoadingData, and the next call
                // fetches again.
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
