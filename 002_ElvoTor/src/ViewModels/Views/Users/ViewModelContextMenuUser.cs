/*
 * Backs the context menu of a user taken from a ShowContextMenuParameter. Three entries open
 * another view of that user through OpenUserView: it closes the menu, adds a ShowCardParameter
 * with the user, then calls the given show method of the user actions. The card, password and
 * rights view models read their user from that parameter. The other three entries pass the user
 * straight to the actions and leave the menu open.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.Parameters.ContextMenu;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Users
{
    /// <summary>
    /// Context menu of the user given in a ShowContextMenuParameter: his card, password and
    /// rights, and his activation, deactivation and deletion through the user actions.
    /// </summary>
    public class ViewModelContextMenuUser : ViewModelBase
    {
        #region Splash Methods
        public override void DeferredConstructor()
        {
            // The explicit cast needs the parameter's element to be a User; any other element
            // throws.
            User = (User)ParameterManager.GetParameter<ShowContextMenuParameter>().Element;
            InitializeCommands();
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        public User User { get; private set; }

        public ICommand ShowCardCommand { get; private set; }
        public ICommand SetPasswordCommand { get; private set; }
        public ICommand SetUserRightsCommand { get; private set; }
        public ICommand ActivateCommand { get; private set; }
        public ICommand DeactivateCommand { get; private set; }
        public ICommand DeleteCommand { get; private set; }
        #endregion

        #region Private Methods
        /// <summary>
        /// The actions are looked up again on every access rather than stored.
        /// </summary>
        private IUserActions UserActions => ServiceLocator.Current.GetService<IUserActions>();

        private void InitializeCommands()
        {
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            // Method groups pass the show methods unrun, so OpenUserView decides when they are
            // called.
            ShowCardCommand = new RelayCommand(parameter => OpenUserView(UserActions.ShowCard));
            SetPasswordCommand = new RelayCommand(parameter => OpenUserView(UserActions.ShowSetPassword));
            SetUserRightsCommand = new RelayCommand(parameter => OpenUserView(UserActions.ShowSetUserRights));
            // These three act on the user directly and do not close the menu.
            ActivateCommand = new RelayCommand(parameter => UserActions.ActivateUser(User));
            DeactivateCommand = new RelayCommand(parameter => UserActions.DeactivateUser(User));
            DeleteCommand = new RelayCommand(parameter => UserActions.DeleteUser(User));
        }

        /// <summary>
        /// Closes the menu and opens a view of the user.
        /// </summary>
        private void OpenUserView(Action showView)
        {
            ViewManager.CloseView(ViewID);
            // The parameter is added after the menu closes and before showView runs.
            ParameterManager.AddParameter(new ShowCardParameter(User));
            showView();
        }
        #endregion
    }
}
