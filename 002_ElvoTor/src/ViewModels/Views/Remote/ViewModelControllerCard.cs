/*
 * Backs the controller card, an editor for a Controller. DeferredConstructor builds the commands
 * and starts an asynchronous controller-status query, then reads the ShowCardParameter. The form
 * edits a clone of the list's Controller, while OriginalController keeps the list's own instance.
 * Saving validates the clone with ControllerValidator, copies it into the original with
 * AssignEntity, points RestCaller.URLBase at either the custom IP or localhost, runs the update
 * command and closes the view. Closing without saving compares the two objects to choose the close
 * flag.
 */
using System;
using System.Windows.Input;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Commands;
using ElvoTor.Managers.Parameters;
using ElvoTor.Managers.Views;
using ElvoTor.ViewModels.Bases;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.RemoteList;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.RestUtils;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.MessageDialogs;
using ElvoTor.Managers.Views.Commands;
using ElvoTor.Utils.RestData;
using ElvoTor.Types.RemotePDs;
using ElvoTor.Services.Interfaces;

namespace ElvoTor.ViewModels.Views.Remote
{
    /// <summary>
    /// Viewmodel for controller card
    /// </summary>
    public class ViewModelControllerCard : ViewModelBase
    {
        /// <summary>
        /// The working copy bound to the card. Only UpdateController writes its values back to
        /// OriginalController.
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

        /// <summary>
        /// The list's own controller instance. In this class it changes only when a successful
        /// UpdateController calls AssignEntity on it.
        /// </summary>
        private Controller _OriginalController;
        /// <summary>
        /// Original controller
        /// </summary>
        public Controller OriginalController
        {
            get
            {
                return this._OriginalController;
            }

            set
            {
                this._OriginalController = value;
            }
        }

        /// <summary>
        /// The setter raises no notification, which is why InitializeDataSources calls Changed
        /// after assigning it.
        /// </summary>
        private ConnectionStatus _ConnectionStatus;
        /// <summary>
        /// Connection status
        /// </summary>
        public ConnectionStatus ConnectionStatus
        {
            get
            {
                return this._ConnectionStatus;
            }

            set
            {
                this._ConnectionStatus = value;
            }
        }

        // ****************************************************************************************
        // CONSTRUCTORS
        // ****************************************************************************************

        /// <summary>
        /// Viewmodel constructor
        /// </summary>
        public ViewModelControllerCard() : base()
        {
        }

        // ****************************************************************************************
        // ViewModelBase IMPLEMENTATION
        // ****************************************************************************************

        public override void DeferredConstructor()
        {
            // InitializeCommands runs first, so CloseViewCommandParams is built from ViewID before
            // anything else. InitializeDataSources is async void and returns at its first await,
            // so InitializeParams and InitializeProperties run before ConnectionStatus is set
            // unless the status task has already completed.
            this.InitializeCommands();
            this.InitializeDataSources();
            this.InitializeParams();
            this.InitializeProperties();
        }

        public override void Dispose()
        {
        }

        // ****************************************************************************************
        // COMMANDS
        // ****************************************************************************************

        /// <summary>
        /// Command to update the controller data
        /// </summary>
        public ICommand UpdateControllerCommand { get; set; }

        /// <summary>
        /// Command to scan the network
        /// </summary>
        public ICommand ScanNetworkCommand { get; set; }

        // ****************************************************************************************
        // METHODS
        // ****************************************************************************************

        /// <summary>
        /// Initialize the commands
        /// </summary>
        private void InitializeCommands()
        {
            // Close command
            this.CloseViewCommandParams = new CloseViewCommandParams(this.ViewID, true);

            // Update controller command
            this.UpdateControllerCommand = new RelayCommand(this.UpdateController, this.CanUpdateController);

            // Close command
            this.CloseViewCommand = new RelayCommand(this.OnCloseView, null);

            // Scan network command
            this.ScanNetworkCommand = new RelayCommand(this.OnScanNetwork, null);
        }

        /// <summary>
        /// Initialize the parameters
        /// </summary>
        private void InitializeParams()
        {
            // Get card parameter
            ShowCardParameter parameter = ParameterManager.GetParameter<ShowCardParameter>();
            // Throws InvalidCastException if the card was opened for an element that is not a
            // RemoteListItemControllerAdapter.
            RemoteListItemControllerAdapter adapter = ((RemoteListItemControllerAdapter)parameter.Element);

            // Edits go to this clone, so closing the card leaves the list's object as it was; only
            // UpdateController copies the clone back.
            this.Controller = adapter.Underlyingcontroller.CloneEntity();

            this.OriginalController = adapter.Underlyingcontroller;
        }

        /// <summary>
        /// Initialize the properties
        /// </summary>
        private void InitializeProperties()
        {
            this.CloseVisible = true;
        }

        /// <summary>
        /// Initialize the datasources
        /// </summary>
        private async void InitializeDataSources()
        {
            IControllerActions controllerActions = ServiceLocator.Current.GetService<IControllerActions>();

            // The rest of this method runs once the status task completes, after
            // DeferredConstructor has moved on.
            ControllerStatus status = await controllerActions.GetControllerStatusAsync();

            // Comparing with true means only a true Alive counts as connected. Any other value
            // gives NotConnected, including null if Alive is a nullable bool.
            if (status.Alive == true)
            {
                this.ConnectionStatus = ConnectionStatus.Connected;
            }
            else
            {
                this.ConnectionStatus = ConnectionStatus.NotConnected;
            }

            // Raises the change notification by hand because the ConnectionStatus setter does not.
            this.Changed(() => this.ConnectionStatus);
        }

        /// <summary>
        /// On cancel
        /// </summary>
        /// <param name="data"></param>
        public void OnCloseView(object data)
        {
            // Anything different?
            if (!Controller.Compare(this.OriginalController, this.Controller))
            {
                // Compare returns false when the edited clone differs from the original. So the
                // flag is true after unsaved edits and false when nothing changed; either way the
                // same CloseViewCommand runs.
                this.CloseViewCommandParams = new CloseViewCommandParams(this.ViewID, true);
                new CloseViewCommand().Execute(this.CloseViewCommandParams);
            }
            else
            {
                this.CloseViewCommandParams = new CloseViewCommandParams(this.ViewID, false);
                new CloseViewCommand().Execute(this.CloseViewCommandParams);
            }
        }

        /// <summary>
        /// On scan network
        /// </summary>
        /// <param name="data"></param>
        public void OnScanNetwork(object data)
        {
            // No network scan happens here; only the demo message text is shown.
            MessageDialogManager.ShowDemo(LanguageManager[CDemo.DemoUtils.DemoNonFuncionalMessageCode]);
        }

        /// <summary>
        /// Can update the card data
        /// </summary>
        /// <param name="data"></param>
        private bool CanUpdateController(object data)
        {
            // A new validator runs the full card validation each time the command's can-execute
            // state is queried, so the state follows the clone's current values.
            ControllerValidator controllerValidator = new ControllerValidator();

            return controllerValidator.ValidateCard(this.Controller).Validated;
        }

        /// <summary>
        /// Update the card data
        /// </summary>
        /// <param name="data"></param>
        private void UpdateController(object data)
        {
            // Called before validation, so whatever it commits from the focused input is part of
            // the values that are checked and saved.
            this.ForceToSaveFocusedElement();

            // Validate data
            ControllerValidator controllerValidator = new ControllerValidator();
            CustomValidationResult controllerValidationResult = controllerValidator.ValidateCard(this.Controller);
            
            // On failure the error text is shown and the method returns before AssignEntity.
            // OriginalController is left unchanged and the view stays open.
            if (!controllerValidationResult.Validated)
             {
                MessageDialogManager.ShowError(controllerValidationResult.ValidationErrorMessage);

                return;
            }

            // Update original
            this.OriginalController.AssignEntity(this.Controller);

            // Update URL base
            if (this.OriginalController.UseCustomIP)
            {
                RestCaller.URLBase = "http://" + this.OriginalController.IPAddress + "/api";
            }
            else
            {
                RestCaller.URLBase = "http://localhost/api";
            }

            // Execute command
            new Commands.Updates.UpdateControllerCommand().Execute(this.OriginalController);

            // Close view
            this.ViewManager.CloseView(this.ViewID);
        }
    }
}
