/*
 * Wires the view on its deferred construction: the confirmation command reads the password from
 * the PasswordBox it is handed, wraps it in a ProtectedString for the parameter and closes the
 * view, while the close button only closes it.
 */
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.MigrateImportRestore;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.Security;
using ElvoTor.ViewModels.Bases;
using System.Windows.Controls;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.MigrateImportRestore
{
    /// <summary>
    /// Asks for the password of a backup file and leaves it in a GetSetPasswordParameter; a cancel
    /// leaves none.
    /// </summary>
    public class ViewModelTypePassword : ViewModelBase
    {
        #region Splash Methods
        public override void DeferredConstructor()
        {
            InitializeCommands();
            InitializeSplashAttributes();
        }
        #endregion

        #region UI Binding Methods
        /// <summary>
        /// Takes the PasswordBox that holds the password.
        /// </summary>
        public ICommand ConfirmationCommand { get; private set; }
        #endregion

        #region Private Methods
        private void InitializeSplashAttributes()
        {
            CloseVisible = true;
        }

        private void InitializeCommands()
        {
            // The command can run only when its parameter is a PasswordBox, the type
            // OnConfirmationCommand casts to.
            ConfirmationCommand = new RelayCommand(OnConfirmationCommand, parameter => parameter is PasswordBox);
            // The close button closes this view by its ViewID and adds no parameter.
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
        }

        private void OnConfirmationCommand(object parameter)
        {
            // The parameter is added before CloseView runs.
            ParameterManager.AddParameter(new GetSetPasswordParameter(new ProtectedString(((PasswordBox)parameter).Password)));
            ViewManager.CloseView(ViewID);
        }
        #endregion
    }
}
