/*
 * Edits the server, database, user name and port of the SQL Server connection, prefilled from the
 * database manager's current connection information. The password is never kept in the view model:
 * it is read from the PasswordBox passed as the command parameter when Confirm runs. Confirm
 * builds a new DatabaseConnectionInformation and tests it. On failure it shows a localized message
 * and keeps the view open. On success it stores the result parameter and closes the view.
 */
using ElvoTor.Managers.Database.DataModel;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Parameters;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Windows.Controls;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Database
{
    /// <summary>
    /// Settings of the connection to the SQL Server: the connection typed is tested and, when the
    /// server answers, left in a DatabaseManagerDBConnectionsSettingsDefinedParameter; a cancel
    /// leaves none.
    /// </summary>
    public class ViewModelDatabaseConnection : ViewModelBase
    {
        #region Fields
        private IDatabaseManager _databaseManager;
        /// <summary>
        /// The fields start as empty strings, so the bindings and the blank checks in CanExecute
        /// work even when no current connection exists.
        /// </summary>
        private string _serverName = "";
        private string _databaseName = "";
        private string _username = "";
        private string _port = "";
        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            // Commands are created first, then the fields are filled from the current connection,
            // then close is made visible.
            InitializeCommands();
            InitializeData();
            InitializeSplashAttributes();
        }
        #endregion

        #region UI Binding Methods
        public string ServerName
        {
            get { return _serverName; }
            set { _serverName = value; Changed(nameof(ServerName)); }
        }

        public string DatabaseName
        {
            get { return _databaseName; }
            set { _databaseName = value; Changed(nameof(DatabaseName)); }
        }

        public string Username
        {
            get { return _username; }
            set { _username = value; Changed(nameof(Username)); }
        }

        public string Port
        {
            get { return _port; }
            set { _port = value; Changed(nameof(Port)); }
        }

        /// <summary>
        /// Takes the PasswordBox that holds the password.
        /// </summary>
        public ICommand ConfirmationCommand { get; private set; }
        #endregion

        #region Private Properties
        /// <summary>
        /// The database manager is resolved from the service locator on first use and cached in the
        /// field for later calls.
        /// </summary>
        private IDatabaseManager DatabaseManager => _databaseManager ?? (_databaseManager = ServiceLocator.Current.GetService<IDatabaseManager>());
        #endregion

        #region Private Methods
        private void InitializeData()
        {
            // When no current connection exists, the four fields keep their empty defaults.
            DatabaseConnectionInformation current = DatabaseManager.DatabaseConnectionInformation;

            if (current != null)
            {
                // Each part is taken through GetData before it is shown.
                ServerName = current.ServerName.GetData();
                DatabaseName = current.DatabaseName.GetData();
                Username = current.Username.GetData();
                Port = current.Port.GetData();
            }
        }

        private void InitializeSplashAttributes()
        {
            CloseVisible = true;
        }

        private void InitializeCommands()
        {
            // Confirm needs the command parameter to be a PasswordBox and the server and database
            // names to be non-blank. The user name, the port and the password may be empty.
            ConfirmationCommand = new RelayCommand(OnConfirmationCommand, parameter => parameter is PasswordBox && !string.IsNullOrWhiteSpace(ServerName) && !string.IsNullOrWhiteSpace(DatabaseName));
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
        }

        private void OnConfirmationCommand(object parameter)
        {
            // The cast relies on CanExecute having already required a PasswordBox. The password is
            // read from the control only at this moment.
            var connectionInformation = new DatabaseConnectionInformation(ServerName, DatabaseName, Username, ((PasswordBox)parameter).Password, Port);

            // Nothing is stored when the test fails, so a failed attempt leaves no result
            // parameter behind.
            if (!DatabaseManager.TestConnection(connectionInformation))
            {
                MessageDialogManager.ShowInformation(LanguageManager["DATABASE_CONNECTION_FAILED"]);
                return;
            }

            // The tested connection is stored before the view closes, so the caller finds it once
            // the dialog is gone.
            ParameterManager.AddParameter(new DatabaseManagerDBConnectionsSettingsDefinedParameter(connectionInformation));
            ViewManager.CloseView(ViewID);
        }
        #endregion
    }
}
