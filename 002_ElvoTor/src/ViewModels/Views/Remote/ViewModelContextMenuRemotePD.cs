using System.Windows.Input;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Commands;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Managers.Parameters;
using ElvoTor.Managers.Views;
using ElvoTor.ViewModels.Bases;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists;
using ElvoTor.DataModel.Lists.RemoteList;
using ElvoTor.DataModel.Validators;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.Parameters.ContextMenu;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.MessageDialogs;
using ElvoTor.RestUtils;
using ElvoTor.Managers.Views.Commands;
using ElvoTor.Types.RemotePDs;
using ElvoTor.Managers.License;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.Security;

namespace ElvoTor.ViewModels.Views.Remote
{
    /// <summary>
    /// Viewmodel for remotePD context menu
    /// </summary>
    public class ViewModelContextMenuRemotePD : ViewModelBase
    {
        private RemotePD _RemotePD;
        /// <summary>
        /// Remote pd 
        /// </summary>
        public RemotePD RemotePD
        {
            get
            {
                return this._RemotePD;
            }

            set
            {
                this._RemotePD = value;
            }
        }

        // ****************************************************************************************
        // CONSTRUCTORS
        // ****************************************************************************************

        public ViewModelContextMenuRemotePD() : base()
        {
        }

        // ****************************************************************************************
        // ViewModelBase IMPLEMENTATION
        // ****************************************************************************************

        public override void DeferredConstructor()
        {
            // Parameters must be loaded before the commands run, because the commands act on the
            // RemotePD taken from the parameter.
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
        /// Command to show the RemotePD data card
        /// </summary>
        public ICommand ShowCardCommand { get; private set; }

        /// <summary>
        /// Command to generate the RemotePD config file
        /// </summary>
        public ICommand GenerateConfigFileCommand { get; private set; }

        /// <summary>
        /// Command to switch the RemotePD active state
        /// </summary>
        public ICommand SwitchActiveCommand { get; private set; }

        /// <summary>
        /// Command to generate the RemotePD usb trace file
        /// </summary>
        public ICommand GenerateUsbTraceFileCommand { get; private set; }
        // ****************************************************************************************
        // UNDERLYING FIELDS
        // ****************************************************************************************

        /// <summary>
        /// The remote PD selected
        /// </summary>
        private RemoteListItemRemotePDAdapter _RemoteListAdapter;

        /// <summary>
        /// The remote PD selected
        /// </summary>
        public RemoteListItemRemotePDAdapter RemoteListAdapter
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

            // Generate config File
            this.GenerateConfigFileCommand = new RelayCommand(this.OnGenerateConfigFile, null);

            // Switch active
            this.SwitchActiveCommand = new RelayCommand(this.OnSwitchActive, null);

            // Generate usb trace file
            this.GenerateUsbTraceFileCommand = new RelayCommand(this.OnGenerateUsbTraceFile, null);
        }

        /// <summary>
        /// Initialize the parameters
        /// </summary>
        private void InitializeParams()
        {
            // Get context menu parameter
            ShowContextMenuParameter parameter = ParameterManager.GetParameter<ShowContextMenuParameter>();
            // The cast throws InvalidCastException unless the context menu element is a remote PD
            // adapter, so this menu applies only to remote PD rows.
            this.RemoteListAdapter = (RemoteListItemRemotePDAdapter)parameter.Element;
            // The RemotePD is kept by reference, so a change of active state made by the actions
            // is reflected in the list item.
            this.RemotePD = this.RemoteListAdapter.UnderlyingRemotePD;
        }

        /// <summary>
        /// Initialize the properties
        /// </summary>
        private void InitializeProperties()
        {
            this.CloseVisible = true;
        }

        /// <summary>
        /// Generates the config file for the selected remote pd.
        /// </summary>
        /// <param name="data"></param>
        private void OnGenerateConfigFile(object data)
        {
            // Config file generation is not available in this edition, so only the demo notice is
            // shown.
            MessageDialogManager.ShowDemo(LanguageManager[CDemo.DemoUtils.DemoNonFuncionalMessageCode]);
        }

        /// <summary>
        /// Switches active the selected Remote PD.
        /// </summary>
        /// <param name="data"></param>
        private void OnSwitchActive(object data)
        {
            // The actions are resolved each time the command runs; the call acts on the same
            // RemotePD instance the list holds.
            IRemotePDActions remotePDActions = ServiceLocator.Current.GetService<IRemotePDActions>();
            remotePDActions.SwitchActive(this.RemotePD);
        }

        /// <summary>
        /// Generates the usb trace file for the selected remote pd.
        /// </summary>
        /// <param name="data"></param>
        private void OnGenerateUsbTraceFile(object data)
        {
            // USB trace generation is not available in this edition, so only the demo notice is
            // shown.
            MessageDialogManager.ShowDemo(LanguageManager[CDemo.DemoUtils.DemoNonFuncionalMessageCode]);
        }
    }
}
