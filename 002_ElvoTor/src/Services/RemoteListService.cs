/*
 * Builds one display list for a system from two other services: an adapter wrapping the system's
 * controller comes first, followed by one adapter per remote PD. The list is loaded on the first
 * GetRemoteListBySystem call and then served from the cache. This class has no Reset, so
 * DataLoaded stays true for the life of the instance. Each adapter is added both to Entities and
 * to _listAsList.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.RemoteList;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ElvoTor.Services
{
    public class RemoteListService : DataServiceBase<RemoteListItemAdapter, RemoteListItemID>, IRemoteListService
    {
        #region Constructor
        public RemoteListService()
            : base(ListEntityType.Remote) {
            _list = new ObservableCollection<RemoteListItemAdapter>();
            _listAsList = new List<RemoteListItemAdapter>();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Both dependent services are resolved from the service locator on first use and cached in
        /// their fields.
        /// </summary>
        private IRemotePDsService RemotePDService
        {
            get
            {
                return _remotePDService ?? (_remotePDService = ServiceLocator.Current.GetService<IRemotePDsService>());
            }
        }
        private IControllersService ControllerService
        {
            get
            {
                return _controllerService ?? (_controllerService = ServiceLocator.Current.GetService<IControllersService>());
            }
        }
        #endregion

        #region IRemoteListService members

        public ObservableCollection<RemoteListItemAdapter> GetRemoteListBySystem(int idSystem)
        {
            LogManager.LogTechnical("RemoteListService::GetRemoteListBySystem(...): idSystem: " + idSystem);

            LoadData(idSystem);

            return Entities;
        }
        #endregion
        #region Private members
        /// <summary>
        /// For a system with three remote PDs the result holds four entries: the controller at
        /// index 0, then the PDs in the order the service returned them. With no PDs, only the
        /// controller remains.
        /// </summary>
        private void LoadData(int idSystem)
        {
            if (DataLoaded)
                return;

            try
            {
                LoadingData = true;
                LogManager.LogTechnical("RemoteListService::LoadData(...): loading in progress...");
                // Both fetches happen before ClearEntities, so if either throws the existing
                // entities are untouched and DataLoaded stays false.
                ObservableCollection<RemotePD> remotePDs = RemotePDService.GetRemotePDsBySystem(idSystem);
                Controller controller = ControllerService.GetControllerBySystem(idSystem);

                // Just in case it was not empty, clear the prior collection
                ClearEntities();

                LogManager.LogTechnical("RemoteListService::LoadData(...): adding controller");
                RemoteListItemControllerAdapter controllerAdapter = new RemoteListItemControllerAdapter(controller);
                _listAsList.Add(controllerAdapter);
                AddEntity(controllerAdapter);

                int remotePDCount = remotePDs.Count;
                LogManager.LogTechnical("RemoteListService::LoadData(...): adding remote pds: " + remotePDCount);

                for (int i = 0; i < remotePDCount; i++)
                {
                    RemoteListItemRemotePDAdapter remotePDAdapter = new RemoteListItemRemotePDAdapter(remotePDs[i]);
                    _listAsList.Add(remotePDAdapter);
                    AddEntity(remotePDAdapter);
                }

                // Set after the controller and every PD adapter have been added.
                DataLoaded = true;
            }
            finally
            {
                LoadingData = false;
            }
        }
        #endregion

        #region Local members
        private IRemotePDsService _remotePDService;
        private IControllersService _controllerService;
        ObservableCollection<RemoteListItemAdapter> _list;
        List<RemoteListItemAdapter> _listAsList;
        #endregion
    }
}
