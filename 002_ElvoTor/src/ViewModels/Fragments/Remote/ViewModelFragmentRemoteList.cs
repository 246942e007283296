namespace ElvoTor.ViewModels.Fragments.Remote
{
    using System;
    using System.Collections.ObjectModel;
    using ElvoTor.Context;
    using ElvoTor.DataModel.Lists.RemoteList;
    using ElvoTor.Services.Interfaces;
    using ElvoTor.UIModel.Columns;
    using ElvoTor.Utils.DependencyInjection;
    using ElvoTor.ViewModels.Bases;

    /// <summary>
    /// View model of the remote list fragment: the controller and the remote programming devices of
    /// the current system.
    /// </summary>
    public class ViewModelFragmentRemoteList : ViewModelColumnsFragment
    {
        #region Private Fields
        private ObservableCollection<RemoteListItemAdapter> dataItems;

        private RemoteListItemAdapter selectedItem;
        #endregion

        #region Constructor
        public ViewModelFragmentRemoteList()
            : base(ColumnsSection.RemoteList)
        {
        }
        #endregion

        #region Public Properties
        public ObservableCollection<RemoteListItemAdapter> DataItems
        {
            get
            {
                return dataItems;
            }
            set
            {
                dataItems = value;
                Changed("DataItems");
            }
        }

        public RemoteListItemAdapter SelectedItem
        {
            get
            {
                return selectedItem;
            }
            set
            {
                selectedItem = value;
                Changed("SelectedItem");
            }
        }
        #endregion

        #region Public Methods
        public override void DeferredConstructor()
        {
            Refresh();
        }

        /// <summary>
        /// Reloads the list of the current system. A system whose controller can't be read (the
        /// demo database holds none) shows an empty list.
        /// </summary>
        public override void Refresh()
        {
            try
            {
                DataItems = ServiceLocator.Current.GetService<IRemoteListService>().GetRemoteListBySystem(ProgramContext.Current.System.CurrentSystem.ID);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                DataItems = new ObservableCollection<RemoteListItemAdapter>();
            }
        }
        #endregion
    }
}
