/*
 * Authenticates the physical key in the system key port and, on success, records the
 * authentication and switches the application into the current system. The execute method checks
 * three things in order: the key is inserted, the identity's MKS equals the current system's
 * number, and key authentication succeeds. Each failed check logs a technical entry and returns
 * early, and the first two also show an information dialog. The global login mode is set to CKey
 * just before authenticating and restored on any non-authenticated result, so it stays CKey only
 * after success.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Context;
using ElvoTor.Managers.Views.Commands.Base;
using ElvoTor.Messages.Main;
using ElvoTor.Types.Login;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Commands
{
    /// <summary>
    /// Command to authenticate using the System Key
    /// </summary>
    public class AuthenticateSystemKeyCommand : CmdBase
    {
        /// <summary>
        /// Assigns the two private methods to the delegate fields inherited from CmdBase.
        /// </summary>
        public AuthenticateSystemKeyCommand()
        {
            _CanExecuteMethod = ExecuteCanExecuteMethod;
            _ExecuteMethod = ExecuteExecuteMethod;
        }

        /// <summary>
        /// Command is always enabled
        /// </summary>
        private bool ExecuteCanExecuteMethod(object param)
        {
            return true;
        }

        /// <summary>
        /// Execute commands
        /// </summary>
        private void ExecuteExecuteMethod(object param)
        {
            ICLIQAPIActions cliqApiActions = ServiceLocator.Current.GetService<ICLIQAPIActions>();
            IAuthenticationActions authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();

            // The false argument is passed to the insert check unchanged; a missing key ends the
            // command before any identity is read.
            if (!authenticationActions.IsCKeyInserted(CLIQAPIPDPort.SystemKey, false))
            { // Check if system key is inserted
                LogManager.LogTechnical("AuthenticateSystemKeyCommmand -> Authentication canceled, System Key is not inserted");

                MessageDialogManager.ShowInformation(LanguageManager["AuthenticateSystemKeyCommmand_AuthenticationCanceled"]);

                return;
            }

            // The identity is read once and reused both for the system-number comparison and later
            // for SetAuthenticationData.
            CLIQAPIElementIdentity identity = cliqApiActions.GetElementIdentity(CLIQAPIPDPort.SystemKey);

            if (identity.MKS != ProgramContext.Current.System.CurrentSystem.SystemNumber)
            {
                LogManager.LogTechnical("AuthenticateSystemKeyCommmand -> Authentication canceled, System Key does not belong to the System");

                // Check if System Key belongs to the system
                MessageDialogManager.ShowInformation(LanguageManager["AuthenticateSystemKeyCommmand_AuthenticationKeyFromOtherSystem"]);

                return;
            }

            // Saved so the temporary CKey mode can be undone if authentication does not succeed.
            LoginMode currentLoginMode = ProgramContext.Current.LoginMode;

            ProgramContext.Current.LoginMode = LoginMode.CKey;  // Change Login Mode temporarily

            CLIQAPICKeyAuthenticationResult result = authenticationActions.AuthenticateCKey(CLIQAPIPDPort.SystemKey, true, false, false);

            // Only a Canceled result shows a dialog; any other non-authenticated result just
            // reverts the login mode.
            if (result != CLIQAPICKeyAuthenticationResult.Authenticated)
            { // Authentication of physical key
                if (result == CLIQAPICKeyAuthenticationResult.Canceled)
                {
                    LogManager.LogTechnical("AuthenticateSystemKeyCommmand -> Authentication canceled");

                    MessageDialogManager.ShowInformation(LanguageManager["AuthenticateSystemKeyCommmand_AuthenticationCanceled"]);
                }

                ProgramContext.Current.LoginMode = currentLoginMode;        // Revert Login Mode if not authenticated

                return;
            }

            // Reached only after authentication succeeds, so the stored identity has already
            // passed the system-number check.
            authenticationActions.SetAuthenticationData(ProgramContext.Current.System.CurrentSystem.SystemNumber, identity);     // Update Authentication data

            // Send message to all listeners
            MessageManager.Process<SystemKeyAuthenticatedMessage>(new SystemKeyAuthenticatedMessage());

            // ChangeSystem runs last, after listeners have been sent the authenticated-key
            // message.
            ProgramContext.Current.AppController.ChangeSystem(true);
        }
    }
}
