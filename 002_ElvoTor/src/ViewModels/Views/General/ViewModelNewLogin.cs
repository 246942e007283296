/*
 * Shows the user, system number, project and C-Key marking read from a ShowLoginViewParameter. It
 * then wraps the PIN typed into a PasswordBox in a ProtectedString and adds it as a parameter
 * before closing its own view. DeferredConstructor must run before the view is used, because it
 * builds LoginCommand and fills the four fields that the read-only bindings return.
 */
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Authentication;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.Security;
using ElvoTor.ViewModels.Bases;
using System.Windows.Controls;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.General
{
    /// <summary>
    /// Login with the Master CKey: shows the user and system of the CKey given in
    /// ShowLoginViewParameter and leaves the PIN typed in an AuthenticationResultParameter; a
    /// cancel leaves none.
    /// </summary>
    public class ViewModelNewLogin : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// These four fields stay empty until InitializeText finds a ShowLoginViewParameter; with
        /// no parameter, every binding shows empty text.
        /// </summary>
        private string _userName = "";
        private string _systemNumber = "";
        private string _project = "";
        private string _cKeyMarking = "";
        #endregion

        #region Splash Methods
        /// <summary>
        /// The commands are built before the text is read, so LoginCommand and the close parameters
        /// exist even when no login parameter is present.
        /// </summary>
        public override void DeferredConstructor()
        {
            InitializeCommands();
            InitializeText();
            InitializeSplashAttributes();
        }
        #endregion

        #region UI Binding Methods
        public string UserName => _userName;

        public string SystemNumber => _systemNumber;

        public string Project => _project;

        public string CKeyMarking => _cKeyMarking;

        /// <summary>
        /// Takes the PasswordBox that holds the PIN.
        /// </summary>
        public ICommand LoginCommand { get; private set; }
        #endregion

        #region Private Methods
        private void InitializeText()
        {
            // Without the parameter the fields keep their empty defaults; nothing is thrown.
            if (ParameterManager.ExistsParameter<ShowLoginViewParameter>())
            {
                var par = ParameterManager.GetParameter<ShowLoginViewParameter>();

                _userName = par.UserName;
                _systemNumber = par.SystemNumber;
                _project = par.Project;
                _cKeyMarking = par.CKeyMarking;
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
        }

        /// <summary>
        /// Login is enabled only when the command parameter is a PasswordBox holding at least one
        /// character; a null parameter, any other type or an empty PIN disables it.
        /// </summary>
        private bool CanLogin(object parameter)
        {
            return parameter is PasswordBox pinBox && pinBox.Password.Length > 0;
        }

        private void OnLoginCommand(object parameter)
        {
            // The cast relies on the same PasswordBox that CanLogin accepts. The result is added
            // before CloseView, so it is already present when the view closes.
            ParameterManager.AddParameter(new AuthenticationResultParameter(new ProtectedString(((PasswordBox)parameter).Password)));
            ViewManager.CloseView(ViewID);
        }
        #endregion
    }
}
