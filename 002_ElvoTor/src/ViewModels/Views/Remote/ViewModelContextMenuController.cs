/*
 * Backs the context menu opened on a controller row of the remote list. When the view system calls
 * DeferredConstructor, the class reads the ShowContextMenuParameter from ParameterManager, takes
 * the controller adapter stored in its Element, and exposes both the adapter and its underlying
 * Controller for binding. It then builds the menu's commands: a close command tied to this view's
 * ID, a ShowCardCommand instance, and a log command whose handler only shows the demo message.
 */
using System.Windows.Input;
using ElvoTor.Commands;
using ElvoTor.Managers.Views;
using ElvoTor.ViewModels.Bases;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists;
using ElvoTor.DataModel.Lists.RemoteList;
using ElvoTor.Managers.Parameters;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.ContextMenu;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.Views.Commands;
using ElvoTor.Actions.Interfaces;

namespace ElvoTor.ViewModels.Views.Remote
{
    /// <summary>
    /// Viewmodel for controller context menu
    /// </summary>
    public class ViewModelContextMenuController : ViewModelBase
    {
        /// <summary>
        /// Set from the adapter's Underlyingcontroller without cloning, unlike the controller card,
        /// which edits a clone.
        /// </summary>
        private Controller _Controller;
        /// <summary>
        /// Controller
        /// </summary>
        public Controller Controller
        {
            get
            {
                return this._Controller;
            }

            set
            {
                this._Controller = value;
            }
        }

        // ****************************************************************************************
        // CONSTRUCTORS
        // ****************************************************************************************

        /// <summary>
        /// Viewmodel constructor
        /// </summary>
        public ViewModelContextMenuController() : base()
        {
        }

        // ****************************************************************************************
        // ViewModelBase IMPLEMENTATION
        // ****************************************************************************************

        public override void DeferredConstructor()
        {
            // InitializeParams runs first, so RemoteListAdapter and Controller are set before the
            // commands are created. CloseViewCommandParams uses ViewID as it stands when
            // DeferredConstructor runs.
            this.InitializeParams();
            this.InitializeCommands();
            this.InitializeProperties();
        }

        public override void Dispose()
        {
        }

        // ****************************************************************************************
        // COMMANDS
        // ****************************************************************************************

        /// <summary>
        /// Command to show the controller data card
        /// </summary>
        public ICommand ShowCardCommand { get; private set; }

        /// <summary>
        /// Command to get the Controller logs.
        /// </summary>
        public ICommand GetControllerLogsCommand { get; private set; }

        // ****************************************************************************************
        // UNDERLYING FIELDS
        // ****************************************************************************************

        private RemoteListItemControllerAdapter _RemoteListAdapter;
        /// <summary>
        /// The setter raises no change notification, and in this class the property is assigned
        /// only in InitializeParams.
        /// </summary>
        public RemoteListItemControllerAdapter RemoteListAdapter
        {
            get
            {
                return this._RemoteListAdapter;
            }

            set
            {
                this._RemoteListAdapter = value;
            }
        }

        // ****************************************************************************************
        // METHODS
        // ****************************************************************************************

        /// <summary>
        /// Initialize the commands
        /// </summary>
        private void InitializeCommands()
        {
            // Close command
            this.CloseViewCommandParams = new CloseViewCommandParams(this.ViewID);

            // Show card
            this.ShowCardCommand = new ShowCardCommand();

            // Get controller logs
            this.GetControllerLogsCommand = new RelayCommand(this.OnGetControllerLogs, null);
        }

        /// <summary>
        /// Initialize the parameters
        /// </summary>
        private void InitializeParams()
        {
            // Get context menu parameter
            ShowContextMenuParameter parameter = ParameterManager.GetParameter<ShowContextMenuParameter>();
            // The cast throws InvalidCastException if the menu was opened for an element of
            // another type. A null parameter throws NullReferenceException here, and a null
            // Element throws on the next line.
            this.RemoteListAdapter = (RemoteListItemControllerAdapter)parameter.Element;
            this.Controller = this.RemoteListAdapter.Underlyingcontroller;
        }

        /// <summary>
        /// Initialize the properties
        /// </summary>
        private void InitializeProperties()
        {
            this.CloseVisible = true;          
        }

        /// <summary>
        /// Command to get the Controller Logs.
        /// </summary>
        /// <param name="data"></param>
        private void OnGetControllerLogs(object data)
        {
            // The handler does not fetch any logs. It looks up the text for
            // DemoNonFuncionalMessageCode through LanguageManager, shows it with
            // MessageDialogManager.ShowDemo, and ignores the command argument.
            MessageDialogManager.ShowDemo(LanguageManager[CDemo.DemoUtils.DemoNonFuncionalMessageCode]);
        }
    }
}
