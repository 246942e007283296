/*
 * Sets a user's password from a PasswordBox passed as the command parameter. The user comes from a
 * ShowCardParameter. The password is wrapped in a ProtectedString and handed to the user actions.
 * The view closes only when the actions return true, so a failed set keeps the dialog open for
 * another try.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;
using ElvoTor.ViewModels.Bases;
using System.Windows.Controls;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Users
{
    /// <summary>
    /// Sets the password of the user given in a ShowCardParameter through the user actions.
    /// </summary>
    public class ViewModelSetPassword : ViewModelBase
    {
        #region Splash Methods
        public override void DeferredConstructor()
        {
            User = (User)ParameterManager.GetParameter<ShowCardParameter>().Element;
            // The command is enabled only when the parameter is a PasswordBox holding at least one
            // character. An empty box or any other parameter disables it.
            SetPasswordCommand = new RelayCommand(OnSetPasswordCommand, parameter => parameter is PasswordBox && ((PasswordBox)parameter).Password.Length > 0);
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        public User User { get; private set; }

        /// <summary>
        /// Takes the PasswordBox that holds the new password.
        /// </summary>
        public ICommand SetPasswordCommand { get; private set; }
        #endregion

        #region Private Methods
        private void OnSetPasswordCommand(object parameter)
        {
            // The cast is safe only because CanExecute has already required a PasswordBox, and its
            // Password is read only at this point.
            if (ServiceLocator.Current.GetService<IUserActions>().SetUserPassword(User, new ProtectedString(((PasswordBox)parameter).Password)))
            {
                ViewManager.CloseView(ViewID);
            }
        }
        #endregion
    }
}
