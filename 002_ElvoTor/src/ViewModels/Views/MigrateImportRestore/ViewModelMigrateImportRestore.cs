using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.MigrateImportRestore;
using ElvoTor.Types.MigrateImportRestore;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.MigrateImportRestore
{
    /// <summary>
    /// Lets the user choose to migrate, import or restore a system and leaves the choice in a
    /// MigrateImportRestoreOperationParameter; a cancel leaves none.
    /// </summary>
    public class ViewModelMigrateImportRestore : ViewModelBase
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
        /// Takes the MigrateImportRestoreOperation chosen.
        /// </summary>
        public ICommand OperationCommand { get; private set; }
        #endregion

        #region Private Methods
        private void InitializeSplashAttributes()
        {
            CloseVisible = true;
        }

        private void InitializeCommands()
        {
            OperationCommand = new RelayCommand(OnOperationCommand, parameter => parameter is MigrateImportRestoreOperation);
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
        }

        private void OnOperationCommand(object parameter)
        {
            ParameterManager.AddParameter(new MigrateImportRestoreOperationParameter((MigrateImportRestoreOperation)parameter));
            ViewManager.CloseView(ViewID);
        }
        #endregion
    }
}
