/*
 * Asks for a PIN or PUK without holding it in a bound property. The confirm command receives the
 * PasswordBox itself as its parameter and reads its Password only when checking and confirming.
 * The system number, the CKey marking and the approver flag are read once from an optional
 * ShowTypePINParameter for display. Confirming wraps the text in a ProtectedString inside an
 * AuthenticationResultParameter and closes the view.
 */
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Authentication;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.Security;
using ElvoTor.ViewModels.Bases;
using System.Windows.Controls;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.PIN
{
    /// <summary>
    /// Asks for the PIN or PUK of the CKey given in ShowTypePINParameter and leaves it in an
    /// AuthenticationResultParameter; a cancel leaves none.
    /// </summary>
    public class ViewModelTypePIN : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// These are shown as empty strings and false when no ShowTypePINParameter exists.
        /// </summary>
        private string _systemNumber = "";
        private string _cKeyMarking = "";
        private bool _isApproverUser;
        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            InitializeCommands();
            InitializeText();
            InitializeSplashAttributes();
        }
        #endregion

        #region UI Binding Methods
        public string SystemNumber => _systemNumber;

        public string CKeyMarking => _cKeyMarking;

        public bool IsApproverUser => _isApproverUser;

        /// <summary>
        /// Takes the PasswordBox that holds the PIN or PUK.
        /// </summary>
        public ICommand ConfirmationCommand { get; private set; }
        #endregion

        #region Private Methods
        private void InitializeText()
        {
            if (ParameterManager.ExistsParameter<ShowTypePINParameter>())
            {
                var par = ParameterManager.GetParameter<ShowTypePINParameter>();

                _systemNumber = par.SystemNumber;
                _cKeyMarking = par.CKeyMarking;
                _isApproverUser = par.IsApproverUser;
            }
        }

        private void InitializeSplashAttributes()
        {
            CloseVisible = true;
        }

        private void InitializeCommands()
        {
            ConfirmationCommand = new RelayCommand(OnConfirmationCommand, CanConfirm);
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
        }

        private bool CanConfirm(object parameter)
        {
            // Any parameter that is not a PasswordBox, including null, disables confirm, and so
            // does an empty password. A single space is accepted.
            return parameter is PasswordBox pinBox && pinBox.Password.Length > 0;
        }

        private void OnConfirmationCommand(object parameter)
        {
            // The cast has no type check of its own and relies on CanConfirm having admitted only
            // a PasswordBox.
            ParameterManager.AddParameter(new AuthenticationResultParameter(new ProtectedString(((PasswordBox)parameter).Password)));
            ViewManager.CloseView(ViewID);
        }
        #endregion
    }
}
