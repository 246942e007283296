/*
 * Signs in a user of one system. DeferredConstructor reads the system from a
 * ShowUserLoginViewParameter, loads that system's users through IUsersService without the inactive
 * ones, and preselects the first. The login command wraps the PasswordBox text in a
 * ProtectedString and has IUsersTransceiver check it for the selected user. Only a success writes
 * a result and closes the view; a failure shows a message and leaves the dialog open. Both ways
 * out of the view leave a result parameter, because the close command is replaced as well.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Authentication;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Authentication;
using ElvoTor.Types.User;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;
using ElvoTor.ViewModels.Bases;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.General
{
    /// <summary>
    /// Login of a user of the system given in ShowUserLoginViewParameter with his password; it
    /// leaves an AuthenticationCredentialsResultParameter, Authenticated with the user or Canceled.
    /// </summary>
    public class ViewModelUserLogin : ViewModelBase
    {
        #region Fields
        private SystemData _systemData;
        /// <summary>
        /// The collection starts empty, so Users is never null when no parameter was given;
        /// InitializeData replaces the collection rather than filling it.
        /// </summary>
        private ObservableCollection<User> _users = new ObservableCollection<User>();
        private User _selectedUser;
        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            InitializeCommands();
            InitializeData();
            InitializeSplashAttributes();
        }
        #endregion

        #region UI Binding Methods
        /// <summary>
        /// Returns null when no ShowUserLoginViewParameter was given.
        /// </summary>
        public string SystemNumber => _systemData?.SystemNumber;

        public ObservableCollection<User> Users => _users;

        public User SelectedUser
        {
            get { return _selectedUser; }
            set { _selectedUser = value; Changed(nameof(SelectedUser)); }
        }

        /// <summary>
        /// Takes the PasswordBox that holds the password.
        /// </summary>
        public ICommand LoginCommand { get; private set; }
        #endregion

        #region Private Methods
        private void InitializeData()
        {
            if (ParameterManager.ExistsParameter<ShowUserLoginViewParameter>())
            {
                _systemData = ParameterManager.GetParameter<ShowUserLoginViewParameter>().SystemData;

                var users = ServiceLocator.Current.GetService<IUsersService>().GetUsersBySystem(_systemData.ID);
                // Users whose Status is Inactive are left out and every other status is offered.
                // If none remain, SelectedUser is null and login stays disabled.
                _users = new ObservableCollection<User>(users.Where(u => u.Status != UserStatus.Inactive));
                SelectedUser = _users.FirstOrDefault();
            }
        }

        private void InitializeSplashAttributes()
        {
            CloseVisible = true;
        }

        private void InitializeCommands()
        {
            LoginCommand = new RelayCommand(OnLoginCommand, CanLogin);
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            // Replaces CloseViewCommand so that closing the window records a Canceled result
            // before the view closes.
            CloseViewCommand = new RelayCommand(OnCancelCommand);
        }

        private bool CanLogin(object parameter)
        {
            // An empty password does not disable login here; the transceiver decides whether it
            // matches.
            return SelectedUser != null && parameter is PasswordBox;
        }

        private void OnLoginCommand(object parameter)
        {
            var password = new ProtectedString(((PasswordBox)parameter).Password);

            if (ServiceLocator.Current.GetService<IUsersTransceiver>().AuthenticateUserPassword(SelectedUser, password))
            {
                ParameterManager.AddParameter(new AuthenticationCredentialsResultParameter(UserAuthenticationResult.Authenticated, SelectedUser));
                ViewManager.CloseView(ViewID);
            }
            else
            {
                // The selection and the dialog stay as they are, so the user can type the password
                // again.
                MessageDialogManager.ShowInformation(LanguageManager["LOGIN_INCORRECT_PASSWORD"]);
            }
        }

        private void OnCancelCommand(object parameter)
        {
            // A null user marks that nobody was authenticated.
            ParameterManager.AddParameter(new AuthenticationCredentialsResultParameter(UserAuthenticationResult.Canceled, null));
            ViewManager.CloseView(ViewID);
        }
        #endregion
    }
}
