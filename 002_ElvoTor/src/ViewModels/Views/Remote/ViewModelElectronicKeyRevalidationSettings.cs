/*
 * Backs the dialog for an electronic key's revalidation options. DeferredConstructor reads the
 * ShowRevalidationSettingsParameter and binds the dialog straight to the key passed in, keeping a
 * clone as OriginalElectronicKey. It also sets an unset EndRevalidation to the current time and
 * creates the close and save commands. Saving only compares Revalidable between the two objects to
 * decide whether to show an information message, then closes the view.
 * HandleApproverCKeyAuthentication is a separate check. It authenticates the current CKey and,
 * when the approver-key license and the system setting both allow it, asks for the stored approver
 * CKey to be inserted, matched and authenticated.
 */
using System;
using System.Windows.Input;
using Telerik.Windows.Controls;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Commands;
using ElvoTor.Context;
using ElvoTor.Managers.Parameters;
using ElvoTor.Managers.Views;
using ElvoTor.ViewModels.Bases;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists;
using ElvoTor.DataModel.Validators;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.Parameters.Keys;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Logs;
using ElvoTor.Managers.MessageDialogs;
using System.Globalization;
using System.Windows.Controls;
using ElvoTor.Managers.Views.Commands;
using ElvoTor.Managers.License.Interfaces;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Services.Interfaces;
using ElvoTor.CLIQApi.Types;

namespace ElvoTor.ViewModels.Views.Remote
{
    /// <summary>
    /// Viewmodel for electronic key revalidation settings
    /// </summary>
    public class ViewModelElectronicKeyRevalidationSettings : ViewModelBase
    {
        private CultureInfo _CurrentCultureInfo;
        /// <summary>
        /// Holds the key from the parameter itself, so edits in the dialog go to the caller's key
        /// object rather than to a copy.
        /// </summary>
        private ElectronicKey _ElectronicKey;
        /// <summary>
        /// Electronic key
        /// </summary>
        public ElectronicKey ElectronicKey
        {
            get
            {
                return this._ElectronicKey;
            }

            set
            {
                this._ElectronicKey = value;
            }
        }

        /// <summary>
        /// A snapshot cloned before any defaults are applied. OnSaveOptions uses it to tell whether
        /// Revalidable was switched on in this dialog.
        /// </summary>
        private ElectronicKey _OriginalElectronicKey;
        /// <summary>
        /// Original electronic key
        /// </summary>
        public ElectronicKey OriginalElectronicKey
        {
            get
            {
                return this._OriginalElectronicKey;
            }

            set
            {
                this._OriginalElectronicKey = value;
            }
        }

        // ****************************************************************************************
        // CONSTRUCTORS
        // ****************************************************************************************

        /// <summary>
        /// Viewmodel constructor
        /// </summary>
        public ViewModelElectronicKeyRevalidationSettings() : base()
        {
        }

        // ****************************************************************************************
        // ViewModelBase IMPLEMENTATION
        // ****************************************************************************************

        public override void DeferredConstructor()
        {
            // InitializeParams goes first so the key and its snapshot exist before the properties
            // and commands are set up.
            this.InitializeParams();
            this.InitializeProperties();
            this.InitializeCommands();
        }

        /// <summary>
        /// Method invoked when the value of a active code detail has changed.
        /// </summary>
        private void ActiveCodeParameter_PropertyChanged()
        {
            // Notifies on the ElectronicKey property as a whole, so bindings re-read the key's
            // details when one of them changes.
            this.Changed(() => this.ElectronicKey);
        }

        public override void Dispose()
        {
        }

        // ****************************************************************************************
        // COMMANDS
        // ****************************************************************************************

        /// <summary>
        /// Command to save options
        /// </summary>
        public ICommand SaveOptionsCommand { get; private set; }

        // ****************************************************************************************
        // METHODS
        // ****************************************************************************************

        /// <summary>
        /// Initialize the properties
        /// </summary>
        private void InitializeProperties()
        {
            this.CloseVisible = true;            
        }

        /// <summary>
        /// Initialize the parameters
        /// </summary>
        private void InitializeParams()
        {
            // Get card parameter
            ShowRevalidationSettingsParameter parameter = ParameterManager.GetParameter<ShowRevalidationSettingsParameter>();

            // The clone is taken before the EndRevalidation default below, so an unset date stays
            // DateTime.MinValue in the snapshot.
            this.OriginalElectronicKey = parameter.ElectronicKey.CloneEntity();
            this.ElectronicKey = parameter.ElectronicKey;
          
            // Default end revalidation
            if (this.ElectronicKey.EndRevalidation == System.DateTime.MinValue)
            {
                // DateTime.MinValue is treated as an unset end date and replaced, on the live key
                // only, with the local current date and time. For example, a key with no end date
                // opens showing today's date and the current time.
                this.ElectronicKey.EndRevalidation = System.DateTime.Now;
            }
        }

        /// <summary>
        /// Initialize the commands
        /// </summary>
        private void InitializeCommands()
        {
            // Close command
            this.CloseViewCommandParams = new CloseViewCommandParams(this.ViewID, false);

            this.SaveOptionsCommand = new RelayCommand(this.OnSaveOptions, null);
        }

        /// <summary>
        /// On save options
        /// </summary>
        /// <param name="data"></param>
        private async void OnSaveOptions(object data)
        {            
            // The message appears only when Revalidable goes from off to on. The on-on, on-off and
            // off-off cases skip it. Other changes need no step here because they were made on the
            // key itself.
            if ((this.ElectronicKey.Revalidable) && (!OriginalElectronicKey.Revalidable))
            {
                // Show message informing the user that it must wait until the electronic key is inserted again
                MessageDialogManager.ShowInformation(LanguageManager[CMessages.MessageCode.VMPCKRevalidationThisMustBeAuthenticated]);
            }

            // The view closes whether or not the message was shown.
            this.ViewManager.CloseView(this.ViewID);
        }

        /// <summary>
        /// Method for authenticating current ckey and approver ckey, if apply
        /// </summary>
        private bool HandleApproverCKeyAuthentication()
        {
            // Authenticate standard CKey
            IAuthenticationActions authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();
            // Returns true only when the current CKey on the SystemKey port authenticates and, if
            // the approver rule is active, the stored approver CKey is also inserted, matched and
            // authenticated. Each failing step returns false.
            CLIQAPICKeyAuthenticationResult standardCKeyEvaluation = authenticationActions.AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, true);
            IConfigurationService configurationService = ServiceLocator.Current.GetService<IConfigurationService>();
            // Set to true only when both the approver-key license and the system's
            // EnableApproverCKey setting hold; otherwise the standard key alone decides the
            // result.
            bool exitWithCircuitBreak = false;

            if (standardCKeyEvaluation != CLIQAPICKeyAuthenticationResult.Authenticated)
            {
                // Any result other than Authenticated stops here, before the license is checked.
                return false;
            }

            LogManager.LogTechnical(Logs.PCKRevalidation.StandardCKeyAuthenticationOK);
            ICLIQLicenseManager licenseManager = ServiceLocator.Current.GetService<ICLIQLicenseManager>();

            // Check if there is a Circuit Breaker license active
            if (licenseManager.IsApproverCKeyLicensed())
            {
                // Check if Circuit Breaker is enabled
                if (ProgramContext.Current.System.CurrentSystem.EnableApproverCKey == true)
                {
                    exitWithCircuitBreak = true;
                }
            }

            // Two key management
            if (exitWithCircuitBreak == true)
            {
                // Read the stored ckey
                IUserActions userActions = ServiceLocator.Current.GetService<IUserActions>();
                // The stored approver key supplies the group and UID the inserted key is checked
                // against. If none is stored, the two-key check cannot pass and the method returns
                // false.
                CKey storedCKey = userActions.GetApproverCKey();

                if (storedCKey == null)
                {
                    return false;
                }

                // The user must press OK to continue; any other button ends the check with false.
                MessageDialogButtonType validatedOK = MessageDialogManager.ShowInformation_Cancel_OK(LanguageManager[CMessages.MessageCode.MDIkeyAdministratorKeyWillBeAsked]);

                if (validatedOK != MessageDialogButtonType.OK)
                {
                    return false;
                }

                // Check that it is CircuitBreaker KEY
                ICLIQAPIActions cliqApiActions = ServiceLocator.Current.GetService<ICLIQAPIActions>();

                // Repeats until the key on the Key port matches or the user declines to retry.
                // Retry checks the inserted element again, and any other button returns false.
                do
                {
                    // The check is given the configured AACode, the current system number, the
                    // Level3CKey function code, and the stored key's group and UID. Only an OK
                    // result leaves the loop.
                    var evaluation = cliqApiActions.IsSameElementInserted(CLIQAPIPDPort.Key, (CLIQAPIAACompany)configurationService.Configuration.AACode.Value, ProgramContext.Current.System.CurrentSystem.SystemNumber, CLIQAPIFCode.Level3CKey, storedCKey.CLIQGroup, storedCKey.CLIQUID);

                    if (evaluation != ElvoTor.Types.CLIQ.SameElementInsertedResult.OK)
                    {
                        LogManager.LogTechnical(Logs.PCKRevalidation.WrongADMINISTRATORKeyInAuthentication);

                        MessageDialogButtonType result = MessageDialogManager.ShowInformation_Cancel_Retry(LanguageManager[CMessages.MessageCode.MDIkeyAdministratorKeyWrongInsert]);

                        if (result == MessageDialogButtonType.Retry)
                        {
                            // Ask again
                            continue;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
                while (true);

                // Authenticate approver CKey
                CLIQAPICKeyAuthenticationResult circuitBreakerCKeyEvaluation = authenticationActions.AuthenticateApproverCKey(CLIQAPIPDPort.Key);

                // The result name is appended to the logged text before the result is checked, so
                // this entry is written for both outcomes.
                LogManager.LogTechnical(Logs.PCKRevalidation.CircuitBreakerCKeyAuthenticationOK + circuitBreakerCKeyEvaluation.ToString());

                // Only an Authenticated approver result lets the method reach its final true.
                if (circuitBreakerCKeyEvaluation != CLIQAPICKeyAuthenticationResult.Authenticated)
                {
                    return false;
                }
            }

            // Reached when the standard key passed and either no approver key was needed or the
            // approver key was matched and authenticated.
            return true;
        }
    }
}
