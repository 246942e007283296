/*
 * Lists every system from the systems service, so the user can delete one or pick one to log in
 * with. DeferredConstructor builds the commands, replaces the close command and loads the list.
 * Picking and closing both go through CloseWithSystem, which adds an AuthenticationSystemParameter
 * before closing the view. The parameter holds the selected system when picking and null when
 * closing, so both ways out leave one. Deleting goes through the systems actions and then reloads
 * the list.
 */
namespace ElvoTor.ViewModels.Views.Systems
{
    using System.Collections.ObjectModel;
    using System.Windows.Input;
    using ElvoTor.Actions.Interfaces;
    using ElvoTor.DataModel;
    using ElvoTor.Managers.Views.Commands.CommandsParameters;
    using ElvoTor.Messages.List;
    using ElvoTor.Parameters.Authentication;
    using ElvoTor.Services.Interfaces;
    using ElvoTor.Types.UI;
    using ElvoTor.Utils.Commands;
    using ElvoTor.Utils.DependencyInjection;
    using ElvoTor.ViewModels.Bases;

    /// <summary>
    /// View model of the list of the systems in the database, where one is deleted from it or
    /// chosen to log in: the choice, none where the list is closed, is left in an
    /// AuthenticationSystemParameter.
    /// </summary>
    public class ViewModelSystemList : ViewModelBase
    {
        #region Private Fields
        private ObservableCollection<SystemData> dataItems;

        private SystemData selectedItem;
        #endregion

        #region Public Properties
        public ObservableCollection<SystemData> DataItems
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

        public SystemData SelectedItem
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

        /// <summary>
        /// Deletes the selected system from the database.
        /// </summary>
        public ICommand DeleteSystemCommand { get; private set; }

        /// <summary>
        /// Chooses the selected system to log in.
        /// </summary>
        public ICommand SelectSystemCommand { get; private set; }
        #endregion

        #region Public Methods
        public override void DeferredConstructor()
        {
            CloseVisible = true;
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            // Delete and select are enabled only while a row is selected.
            DeleteSystemCommand = new RelayCommand(ExecuteDeleteSystem, p => SelectedItem != null);
            SelectSystemCommand = new RelayCommand(p => CloseWithSystem(SelectedItem), p => SelectedItem != null);
            // Replacing the close command means closing leaves a parameter with a null system
            // rather than no parameter at all.
            CloseViewCommand = new RelayCommand(p => CloseWithSystem(null));
            LoadSystems();
        }
        #endregion

        #region Private Methods
        private void LoadSystems()
        {
            // The loaded message is sent with true before the fetch and with false after it,
            // bracketing the load of the Systems list.
            MessageManager.Send(new ListDataLoadedMessage(ListEntityType.Systems, true));
            // The collection is replaced rather than refilled, and the setter raises Changed so
            // the view rebinds.
            DataItems = ServiceLocator.Current.GetService<ISystemsService>().GetSystems();
            MessageManager.Send(new ListDataLoadedMessage(ListEntityType.Systems, false));
        }

        private void CloseWithSystem(SystemData system)
        {
            // The parameter is added before CloseView, and it holds the same first argument on
            // both ways out.
            ParameterManager.AddParameter(new AuthenticationSystemParameter(false, system));
            ViewManager.CloseView(ViewID);
        }

        private void ExecuteDeleteSystem(object parameter)
        {
            ServiceLocator.Current.GetService<ISystemsActions>().DeleteSystem(SelectedItem.ID);
            // The whole list is fetched again from the service, so the deleted system drops out of
            // it.
            LoadSystems();
        }
        #endregion
    }
}
