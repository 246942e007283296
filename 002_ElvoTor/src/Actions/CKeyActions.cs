/*
 * Carries out the user-facing operations on CKeys: opening their dialogs, resetting or changing a
 * key's PIN through the local programming device, disabling a key, marking it broken or lost,
 * returning it to the system, and keeping its firmware-upgrade flag and memory size in the
 * database. Services are resolved from ServiceLocator.Current when a method runs. User input comes
 * back from ViewManager dialogs as typed parameters read through ParameterManager. The PIN methods
 * set up local PD communication and check the inserted key, then loop through dialog, re-check,
 * authenticate and SetPIN until success, cancel or a blocked PUK or PIN; a blocked PIN during a
 * change leads into a reset, and a blocked PUK leads into DisableCKey. Status changes are written
 * inside a database transaction scope together with the release of the key's pending cylinder
 * jobs, then logged as business events and announced with a CKeyUpdatedMessage.
 */
using System;
using System.Linq;
using System.Windows;
using ElvoTor.Context;
using ElvoTor.Messages.CKeys;
using ElvoTor.CLIQApi;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.Utils.Security;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Exceptions;
using ElvoTor.Services.Interfaces;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Types.CKeys;
using ElvoTor.Views.CKeys;
using ElvoTor.Parameters.CKey;
using ElvoTor.Parameters.KeyBrokenLost;
using ElvoTor.Managers.Logs.LogBusinessMessages.CKeys;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Views.KeyBrokenLost;

using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.CLIQ;
using ElvoTor.Views.Lockchart;
using ElvoTor.Managers.CKeySessions.Interfaces;
using ElvoTor.CLIQApi.Interfaces;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Implements the actions that can be performed over the CKeys
    /// </summary>
    public class CKeyActions : Base.ActionsBase, ICKeyActions
    {
        /// <summary>
        /// Keeps no fields of its own; the methods resolve the services they need through
        /// ServiceLocator.Current each time they run.
        /// </summary>
        public CKeyActions()
        {

        }

        // ----------------------------------------------------------------

        public void ShowContextMenu()
        {
            LogManager.LogTechnical("CKeyActions.ShowContextMenu");

            // Opens the context-menu view as a dialog, passing the key of its title text, as the
            // other ShowViewDialog calls in this class do.
            ViewManager.ShowViewDialog<ViewContextMenuCKey>("CKeyContextMenuTitleText");
        }

        // ----------------------------------------------------------------

        public void ShowCard()
        {
            LogManager.LogTechnical("CKeyActions.ShowCard");

            ViewManager.ShowViewDialog<ViewCKeyCard>("CKeyCardTitleText");
        }

        // ----------------------------------------------------------------

        public void ShowLockchart()
        {
            // Unlike the two dialogs above, this one writes no technical log entry before it
            // opens.
            ViewManager.ShowViewDialog<ViewLockchartCKeys>("LockchartCKeysTitleText");
        }

        // ----------------------------------------------------------------

        public bool ShowResetPIN(CLIQAPIPDPort pdPort, CLIQAPIElementIdentity cKeyIdentity, bool isApproverCKey)
        {
            // Resets a key's PIN using its PUK. Returns true only after the new PIN is written and
            // the key's database record has gone through UnlockCKey. Returns false when PD setup
            // fails, the expected key is not inserted, the dialog leaves no parameter or the PUK
            // is blocked. For an approver key, the logged-in-key insertion check is skipped and
            // the session authentication is neither cleared nor registered again.
            LogManager.LogTechnical("CKeyActions.ShowResetPIN");

            // Builds a two-paragraph notice from two language entries and shows it through
            // ShowDemo before any device work starts.
            string message = LanguageManager["YouMustHaveWhitelistedOrBlacklistedDevicesSetupText"];
            message += Environment.NewLine;
            message += Environment.NewLine;
            message += LanguageManager["BeforeContinueCheckAndLegalLimitationsText"];
            MessageDialogManager.ShowDemo(message);

            var authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();
            var localPDActions = ServiceLocator.Current.GetService<ILocalPDActions>();

            // ---

            LogManager.LogTechnical("ViewCKeyActions.ShowResetPIN.Setup");

            // Setup and the insertion checks run once before the first dialog, so the user is not
            // asked for PUK and PIN when the device can't be reached; a failure returns false with
            // no retry.
            if (!localPDActions.SetupLocalPDComunication(false))
            {
                return false;
            }

            // ---

            if (ProgramContext.Current.Authentication.AuthenticatedCKey != null)
            {
                LogManager.LogTechnical("ViewCKeyActions.ShowResetPIN.AuthenticatedCKeyInserted");

                // With a logged-in key, a non-approver reset needs that same key in pdPort; an
                // approver reset does no insertion check in this branch.
                if (!isApproverCKey)
                {
                    if (!authenticationActions.IsAuthenticatedCKeyInserted(pdPort))
                    {
                        LogManager.LogTechnical("ViewCKeyActions.ShowResetPIN.AuthenticatedCKeyNotInserted");
                        return false;
                    }
                }
            }
            else
            {
                LogManager.LogTechnical("ViewCKeyActions.ShowResetPIN.AuthenticatedCKeyNotDefined");

                LogManager.LogTechnical("ViewCKeyActions.ShowResetPIN.CheckCKey");

                // Without a logged-in key, the only requirement is that IsCKeyInserted reports a
                // key in pdPort.
                if (!authenticationActions.IsCKeyInserted(pdPort, false))
                {
                    LogManager.LogTechnical("ViewCKeyActions.ShowResetPIN.CKeyNotInserted");
                    return false;
                }
            }

            // ---

            var cliqAPIActions = ServiceLocator.Current.GetService<Actions.Interfaces.ICLIQAPIActions>();

            // Leaves only by returning: true after a successful SetPIN, false on a missing
            // parameter, a failed setup or check, or a blocked PUK. An invalid PUK, any other
            // failed result or a failed SetPIN puts the entered values back and goes round again.
            while (true)
            {
                LogManager.LogTechnical("ViewCKeyActions.ShowResetPIN.SetPINData");

                // The reset continues only if this dialog left a ResetCKeyPINParameter holding the
                // PUK and the new PIN.
                ViewManager.ShowViewDialog<ViewResetCKeyPIN>("ResetCKeyPINText");

                if (!ParameterManager.ExistsParameter<ResetCKeyPINParameter>())
                {
                    LogManager.LogTechnical("CKeyActions.ShowResetPIN.NoParameterAdded");
                    return false;
                }

                // The parameter read here is the one the dialog just left; every retry path below
                // puts it back before the dialog reopens.
                ResetCKeyPINParameter param = ParameterManager.GetParameter<ResetCKeyPINParameter>();

                LogManager.LogTechnical("ViewCKeyActions.ShowResetPIN.Setup");

                // Setup and the insertion checks are repeated on each pass, so a key swapped or
                // removed while the dialog was open is caught before the PUK is sent.
                if (!localPDActions.SetupLocalPDComunication(false))
                {
                    return false;
                }

                // ---

                if (ProgramContext.Current.Authentication.AuthenticatedCKey != null)
                {
                    LogManager.LogTechnical("ViewCKeyActions.ShowResetPIN.AuthenticatedCKeyInserted");

                    if (!isApproverCKey)
                    {
                        if (!authenticationActions.IsAuthenticatedCKeyInserted(pdPort))
                        {
                            LogManager.LogTechnical("ViewCKeyActions.ShowResetPIN.AuthenticatedCKeyNotInserted");
                            return false;
                        }
                    }
                }
                else
                {
                    LogManager.LogTechnical("ViewCKeyActions.ShowResetPIN.AuthenticatedCKeyNotDefined");

                    LogManager.LogTechnical("ViewCKeyActions.ShowResetPIN.CheckCKey");

                    if (!authenticationActions.IsCKeyInserted(pdPort, false))
                    {
                        LogManager.LogTechnical("ViewCKeyActions.ShowResetPIN.CKeyNotInserted");
                        return false;
                    }
                }

                // ---

                LogManager.LogTechnical("ViewCKeyActions.ShowResetPIN.AuthenticateCKey");

                // Authenticates the key in pdPort with the PUK as credential; the result selects
                // one of the branches below.
                var result = CLIQAPI.Authentication.AuthenticateCKey(pdPort, param.PUK);

                LogManager.LogTechnical("ViewCKeyActions.ShowResetPIN.AuthenticateCKeyResult." + result.ToString());

                // For a non-approver key, the session's stored authentication is cleared after
                // every PUK attempt, whatever the result. Only a successful SetPIN registers it
                // again, with the new PIN, so a failed attempt leaves the session without one.
                if (!isApproverCKey)
                {
                    ServiceLocator.Current.GetService<ICKeySessionManager>().ClearAuthentication();
                }

                if (result == CLIQAPICKeyAuthenticationResult.Authenticated)
                {
                    LogManager.LogTechnical("ViewCKeyActions.ShowResetPIN.SetPIN");
                    
                    // In this overload SetPIN writes to pdPort itself; the kswid overload writes
                    // to the SystemKey port.
                    if (cliqAPIActions.SetPIN(pdPort, param.NewPIN))
                    {
                        if (!isApproverCKey)
                        {
                            ServiceLocator.Current.GetService<ICKeySessionManager>().RegisterAuthentication(param.NewPIN);
                        }
                        
                        LogManager.LogTechnical("ViewCKeyActions.ShowResetPIN.PINSuccessfullyUpdated");

                        ICKeysService cKeysService = ServiceLocator.Current.GetService<ICKeysService>();
                        ISystemsService systemsService = ServiceLocator.Current.GetService<ISystemsService>();

                        LogManager.LogTechnical("ViewCKeyActions.ShowResetPIN.GetSystemData");
                        // The record is found by the identity the caller passed in (system number,
                        // then group and UID within that system), not by reading the key again,
                        // and is then passed to UnlockCKey.
                        SystemData system = systemsService.GetSystemInDatabaseBySystemNumber(cKeyIdentity.MKS);

                        LogManager.LogTechnical("ViewCKeyActions.ShowResetPIN.GetCKeyData");
                        CKey cKey = cKeysService.GetCKeyInDatabaseByCLIQOIdentity(system.ID, cKeyIdentity.Group, cKeyIdentity.UID);

                        LogManager.LogTechnical("ViewCKeyActions.ShowResetPIN.Unlock");
                        cKeysService.UnlockCKey(cKey);

                        // The success notice is shown here, before true is returned, so callers
                        // that also report success show it a second time.
                        MessageDialogManager.ShowInformation(LanguageManager["PINSuccessfullyUpdatedText"]);

                        return true;
                    }
                    else
                    {
                        LogManager.LogError("ViewCKeyActions.ShowResetPIN.ErrorSettingPIN");
                        MessageDialogManager.ShowInformation(LanguageManager["ErrorSettingPINText"]);

                        // Puts the entered values back into ParameterManager before the loop
                        // reopens the reset dialog.
                        ParameterManager.AddParameter(param);
                    }
                }
                else
                {
                    // Every result other than Authenticated puts the parameter back first; of
                    // these, only PUKDisabled leaves the loop.
                    ParameterManager.AddParameter(param);

                    if (result == CLIQAPICKeyAuthenticationResult.InvalidPUK)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager["PINNotGivenBecausePUKInvalidText"]);
                    }
                    else if (result == CLIQAPICKeyAuthenticationResult.PUKDisabled)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager["PINNotGivenBecausePUKBlockedText"]);

                        // A blocked PUK disables the key being reset. An approver key is looked up
                        // by its identity. Otherwise the authenticated key is disabled; when no key
                        // is authenticated, DisableCKey gets null and reads the identity from the
                        // key in the SystemKey port instead. The method then returns false, so the
                        // retry loop ends.
                        CKey cKeyToDisable = ProgramContext.Current.Authentication.AuthenticatedCKey;
                        if (isApproverCKey)
                        {
                            SystemData approverSystem = ServiceLocator.Current.GetService<ISystemsService>().GetSystemInDatabaseBySystemNumber(cKeyIdentity.MKS);
                            cKeyToDisable = ServiceLocator.Current.GetService<ICKeysService>().GetCKeyInDatabaseByCLIQOIdentity(approverSystem.ID, cKeyIdentity.Group, cKeyIdentity.UID);
                        }
                        DisableCKey(cKeyToDisable);

                        return false;
                    }
                    else
                    {
                        // Any result other than InvalidPUK or PUKDisabled shows a generic
                        // authentication error and lets the user try again.
                        MessageDialogManager.ShowInformation(LanguageManager["ErrorAuthenticatingCKeyText"]);
                    }
                }
            }
        }

        // ----------------------------------------------------------------

        public bool ShowResetPIN(CLIQAPIPDPort pdPort, CLIQAPIElementIdentity cKeyIdentity, ProtectedBytes kswid)
        {
            // Same reset flow as the approver-aware overload, but kswid is passed to
            // authentication together with the PUK. The logged-in key's insertion check is never
            // skipped, the session authentication is cleared after every attempt, and the new PIN
            // is written to the SystemKey port rather than pdPort. No demo notice is shown first.
            LogManager.LogTechnical("CKeyActions.ShowResetPIN");

            var authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();
            var localPDActions = ServiceLocator.Current.GetService<ILocalPDActions>();

            // ---

            LogManager.LogTechnical("ViewCKeyActions.ShowResetPIN.Setup");

            if (!localPDActions.SetupLocalPDComunication(false))
            {
                return false;
            }

            // ---

            if (ProgramContext.Current.Authentication.AuthenticatedCKey != null)
            {
                LogManager.LogTechnical("ViewCKeyActions.ShowResetPIN.AuthenticatedCKeyInserted");

                // Here a logged-in key must be the one found in pdPort; there is no approver
                // exception.
                if (!authenticationActions.IsAuthenticatedCKeyInserted(pdPort))
                {
                    LogManager.LogTechnical("ViewCKeyActions.ShowResetPIN.AuthenticatedCKeyNotInserted");
                    return false;
                }
            }
            else
            {
                LogManager.LogTechnical("ViewCKeyActions.ShowResetPIN.AuthenticatedCKeyNotDefined");

                LogManager.LogTechnical("ViewCKeyActions.ShowResetPIN.CheckCKey");

                if (!authenticationActions.IsCKeyInserted(pdPort, false))
                {
                    LogManager.LogTechnical("ViewCKeyActions.ShowResetPIN.CKeyNotInserted");
                    return false;
                }
            }

            // ---

            var cliqAPIActions = ServiceLocator.Current.GetService<Actions.Interfaces.ICLIQAPIActions>();

            while (true)
            {
                LogManager.LogTechnical("ViewCKeyActions.ShowResetPIN.SetPINData");

                // Shows the same reset view as the other overload, so the same
                // ResetCKeyPINParameter carries the PUK and new PIN.
                ViewManager.ShowViewDialog<ViewResetCKeyPIN>("ResetCKeyPINText");

                if (!ParameterManager.ExistsParameter<ResetCKeyPINParameter>())
                {
                    LogManager.LogTechnical("CKeyActions.ShowResetPIN.NoParameterAdded");
                    return false;
                }

                ResetCKeyPINParameter param = ParameterManager.GetParameter<ResetCKeyPINParameter>();

                LogManager.LogTechnical("ViewCKeyActions.ShowResetPIN.Setup");

                // Repeated on each pass, so the device link and the inserted key are checked again
                // after the dialog closes.
                if (!localPDActions.SetupLocalPDComunication(false))
                {
                    return false;
                }

                // ---

                if (ProgramContext.Current.Authentication.AuthenticatedCKey != null)
                {
                    LogManager.LogTechnical("ViewCKeyActions.ShowResetPIN.AuthenticatedCKeyInserted");

                    if (!authenticationActions.IsAuthenticatedCKeyInserted(pdPort))
                    {
                        LogManager.LogTechnical("ViewCKeyActions.ShowResetPIN.AuthenticatedCKeyNotInserted");
                        return false;
                    }
                }
                else
                {
                    LogManager.LogTechnical("ViewCKeyActions.ShowResetPIN.AuthenticatedCKeyNotDefined");

                    LogManager.LogTechnical("ViewCKeyActions.ShowResetPIN.CheckCKey");

                    if (!authenticationActions.IsCKeyInserted(pdPort, false))
                    {
                        LogManager.LogTechnical("ViewCKeyActions.ShowResetPIN.CKeyNotInserted");
                        return false;
                    }
                }

                // ---

                LogManager.LogTechnical("ViewCKeyActions.ShowResetPIN.AuthenticateCKey");

                // kswid is handed to the CLIQ API unchanged alongside the PUK; this method neither
                // reads nor alters it.
                var result = CLIQAPI.Authentication.AuthenticateCKey(pdPort, param.PUK, kswid);

                LogManager.LogTechnical("ViewCKeyActions.ShowResetPIN.AuthenticateCKeyResult." + result.ToString());

                // Cleared after every attempt, not only for non-approver keys as in the other
                // overload.
                ServiceLocator.Current.GetService<ICKeySessionManager>().ClearAuthentication();

                if (result == CLIQAPICKeyAuthenticationResult.Authenticated)
                {
                    LogManager.LogTechnical("ViewCKeyActions.ShowResetPIN.SetPIN");
                    if (cliqAPIActions.SetPIN(CLIQAPIPDPort.SystemKey, param.NewPIN))
                    {
                        // After the SetPIN on the SystemKey port succeeds, the session is
                        // registered again with the new PIN.
                        ServiceLocator.Current.GetService<ICKeySessionManager>().RegisterAuthentication(param.NewPIN);

                        LogManager.LogTechnical("ViewCKeyActions.ShowResetPIN.PINSuccessfullyUpdated");

                        ICKeysService cKeysService = ServiceLocator.Current.GetService<ICKeysService>();
                        ISystemsService systemsService = ServiceLocator.Current.GetService<ISystemsService>();

                        LogManager.LogTechnical("ViewCKeyActions.ShowResetPIN.GetSystemData");
                        SystemData system = systemsService.GetSystemInDatabaseBySystemNumber(cKeyIdentity.MKS);

                        LogManager.LogTechnical("ViewCKeyActions.ShowResetPIN.GetCKeyData");
                        // As in the other overload, the record to unlock comes from the caller's
                        // identity, not from reading the SystemKey port.
                        CKey cKey = cKeysService.GetCKeyInDatabaseByCLIQOIdentity(system.ID, cKeyIdentity.Group, cKeyIdentity.UID);

                        LogManager.LogTechnical("ViewCKeyActions.ShowResetPIN.Unlock");
                        cKeysService.UnlockCKey(cKey);

                        MessageDialogManager.ShowInformation(LanguageManager["PINSuccessfullyUpdatedText"]);

                        return true;
                    }
                    else
                    {
                        LogManager.LogError("ViewCKeyActions.ShowResetPIN.ErrorSettingPIN");
                        MessageDialogManager.ShowInformation(LanguageManager["ErrorSettingPINText"]);

                        // A failed SetPIN puts the values back, and the loop reopens the dialog
                        // after the error notice.
                        ParameterManager.AddParameter(param);
                    }
                }
                else
                {
                    ParameterManager.AddParameter(param);

                    if (result == CLIQAPICKeyAuthenticationResult.InvalidPUK)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager["PINNotGivenBecausePUKInvalidText"]);
                    }
                    else if (result == CLIQAPICKeyAuthenticationResult.PUKDisabled)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager["PINNotGivenBecausePUKBlockedText"]);

                        // A blocked PUK disables the logged-in key; with none logged in,
                        // DisableCKey receives null and reads the key in the SystemKey port
                        // instead. The method then returns false.
                        DisableCKey(ProgramContext.Current.Authentication.AuthenticatedCKey);

                        return false;
                    }
                    else
                    {
                        MessageDialogManager.ShowInformation(LanguageManager["ErrorAuthenticatingCKeyText"]);
                    }
                }
            }
        }

        // ----------------------------------------------------------------

        public void ShowChangePIN(CLIQAPIPDPort pdPort)
        {
            // Changes the logged-in key's PIN after verifying its current PIN. All work sits in
            // one try block, so any exception ends the change with an error dialog. A
            // CustomException first shows its own user text, then the generic one, and is logged
            // last.
            try
            {
                LogManager.LogTechnical("ViewCKeyActions.ShowChangePIN");

                var authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();
                var localPDActions = ServiceLocator.Current.GetService<ILocalPDActions>();

                LogManager.LogTechnical("ViewCKeyActions.ShowChangePIN.Setup");

                if (!localPDActions.SetupLocalPDComunication(false))
                {
                    // Info message already shown in this scenario.
                    return;
                }

                // ---
                // Check if the right CKey is inserted
                // ---

                LogManager.LogTechnical("ViewCKeyActions.ShowChangePIN.AuthenticatedCKeyInserted");

                // Unlike a reset, a change has no fallback for a session without a logged-in key:
                // that key must be the one in pdPort.
                if (!authenticationActions.IsAuthenticatedCKeyInserted(pdPort))
                {
                    LogManager.LogTechnical("ViewCKeyActions.ShowChangePIN.AuthenticatedCKeyNotInserted");
                    return;
                }

                // ---

                var cliqAPIActions = ServiceLocator.Current.GetService<Actions.Interfaces.ICLIQAPIActions>();

                while (true)                // Only exit after PIN is dfinetively changed or user cancels or error happens (exception)
                {
                    LogManager.LogTechnical("ViewCKeyActions.ShowChangePIN.SetPINData");

                    // The change continues only if this dialog left a ChangeCKeyPINParameter with
                    // the current and new PIN.
                    ViewChangeCKeyPIN view = ViewManager.ShowViewDialog<ViewChangeCKeyPIN>("ChangePINTitleText");

                    if (!ParameterManager.ExistsParameter<ChangeCKeyPINParameter>())
                    {
                        LogManager.LogTechnical("ViewCKeyActions.ShowChangePIN.NoParameterAdded");
                        return;
                    }

                    ChangeCKeyPINParameter param = ParameterManager.GetParameter<ChangeCKeyPINParameter>();

                    LogManager.LogTechnical("ViewCKeyActions.ShowChangePIN.Setup");

                    // Repeated on each pass, so a device lost while the dialog was open ends the
                    // change before any PIN is sent.
                    if (!localPDActions.SetupLocalPDComunication(false))
                    {
                        // Info message already shown in this scenario
                        return;
                    }

                    // ---

                    LogManager.LogTechnical("ViewCKeyActions.ShowChangePIN.AuthenticatedCKeyInserted");

                    if (!authenticationActions.IsAuthenticatedCKeyInserted(pdPort))
                    {
                        return;
                    }

                    // ---
                    // Get mks to check if the CKey is OK.
                    // ---

                    LogManager.LogTechnical("ViewCKeyActions.ShowChangePIN.GetElementIdentity");

                    // Read from the SystemKey port on each pass; a null identity ends the change.
                    // Otherwise it is used only when the PIN turns out blocked, where it tells
                    // ShowResetPIN which database record to unlock.
                    CLIQAPIElementIdentity elementIdentity = cliqAPIActions.GetElementIdentity(CLIQAPIPDPort.SystemKey);

                    if (elementIdentity == null)
                    {
                        LogManager.LogTechnical("ViewCKeyActions.ShowChangePIN.GetElementIdentity.Null");
                        MessageDialogManager.ShowInformation(LanguageManager["ErrorGettingCKeyInformationText"]);
                        return;
                    }

                    LogManager.LogTechnical("ViewCKeyActions.ShowChangePIN.AuthenticateCKey");

                    // The current PIN is the credential here, so InvalidPIN and PINBlocked are the
                    // results handled below, where a reset handles InvalidPUK and PUKDisabled.
                    var result = CLIQAPI.Authentication.AuthenticateCKey(pdPort, param.CurrentPIN);

                    LogManager.LogTechnical("ViewCKeyActions.ShowChangePIN.AuthenticateCKeyResult." + result.ToString());

                    // The session authentication is cleared after every attempt and registered
                    // again only once the new PIN is written.
                    ServiceLocator.Current.GetService<ICKeySessionManager>().ClearAuthentication();

                    if (result == CLIQAPICKeyAuthenticationResult.Authenticated)
                    {
                        LogManager.LogTechnical("ViewCKeyActions.ShowChangePIN.SetPIN");
                        // The new PIN goes to the SystemKey port, while authentication above used
                        // pdPort.
                        if (cliqAPIActions.SetPIN(CLIQAPIPDPort.SystemKey, param.NewPIN))
                        {
                            ServiceLocator.Current.GetService<ICKeySessionManager>().RegisterAuthentication(param.NewPIN);
                            LogManager.LogTechnical("ViewCKeyActions.ShowChangePIN.PINSuccessfullyUpdated");
                            MessageDialogManager.ShowInformation(LanguageManager["PINSuccessfullyUpdatedText"]);
                            return;
                        }
                        else
                        {
                            LogManager.LogError("ViewCKeyActions.ShowChangePIN.ErrorSettingPIN");
                            MessageDialogManager.ShowInformation(LanguageManager["ErrorSettingPINText"]);

                            // A failed SetPIN puts the values back, and the loop reopens the
                            // change dialog.
                            ParameterManager.AddParameter(param);
                        }
                    }
                    else
                    {
                        ParameterManager.AddParameter(param);

                        // An invalid current PIN and any unlisted result reopen the dialog with
                        // the values put back; only PINBlocked leaves the loop, and it does so
                        // through a reset.
                        if (result == CLIQAPICKeyAuthenticationResult.InvalidPIN)
                        {
                            MessageDialogManager.ShowInformation(LanguageManager["PINNotGivenBecauseInvalidPINText"]);
                        }
                        else if (result == CLIQAPICKeyAuthenticationResult.PINBlocked)
                        {
                            LogManager.LogTechnical("ViewCKeyActions.ShowChangePIN.DisabledCKey");
                            // Lock the CKey
                            LogManager.LogTechnical("ViewCKeyActions.ShowChangePIN.SetNonAuthenticatedCKeyAsLocked");
                            // Locks the logged-in key's record before offering the PUK reset, so
                            // the record stays locked if the user abandons the reset; a successful
                            // reset passes it to UnlockCKey again.
                            ServiceLocator.Current.GetService<ICKeysService>().LockCKey(ProgramContext.Current.Authentication.AuthenticatedCKey);

                            MessageDialogManager.ShowInformation(LanguageManager["OwnCKeyLockedText"]);

                            LogManager.LogTechnical("ViewCKeyActions.ShowChangePIN.ShowResetPIN");
                            // With isApproverCKey false, the reset insists on the logged-in key
                            // being inserted and manages the session authentication itself; it
                            // runs its own setup, checks and dialog loop.
                            if (ShowResetPIN(pdPort, elementIdentity, isApproverCKey: false))
                            {
                                LogManager.LogTechnical("ViewCKeyActions.ShowChangePIN.ShowResetPIN.Success");
                                MessageDialogManager.ShowInformation(LanguageManager["PINSuccessfullyUpdatedText"]);
                                return;
                            }
                            else
                            {
                                // User has decided not to reset the PIN or an error occurred - Exit
                                LogManager.LogTechnical("ViewCKeyActions.ShowChangePIN.ShowResetPIN.NoSuccess");
                                return;
                            }
                        }
                        else
                        {
                            MessageDialogManager.ShowInformation(LanguageManager["ErrorAuthenticatingCKeyText"]);
                        }
                    }
                }
            }
            catch (CustomException ex)
            {
                // Two dialogs appear for a CustomException, its own user text and then the generic
                // failure text, before it is logged.
                MessageDialogManager.ShowError(ex.ToUserText());
                MessageDialogManager.ShowError(LanguageManager["ErrorPerformingTheOperationText"]);
                LogManager.LogException(ex);
            }
            catch (Exception ex)
            {
                // Any other exception shows only the generic failure text before being logged.
                MessageDialogManager.ShowError(LanguageManager["ErrorPerformingTheOperationText"]);
                LogManager.LogException(ex);
            }
        }

        // ----------------------------------------------------------------

        public void DisableCKey(CKey cKey)
        {
            // Disables a key in the database and then in the CLIQ API's system-key data, then
            // processes an AuthenticatedCKeyDisabledMessage. Errors are logged and shown rather
            // than thrown, so callers such as ShowResetPIN continue and return false.
            LogManager.LogTechnical("CKeyActions.DisableCKey");

            // Resolved outside the try block, so it is available both to the lookup for a null key
            // and to the disable step.
            ICKeysService cKeysService = ServiceLocator.Current.GetService<ICKeysService>();

            try
            {
                // null stands for the key currently in the SystemKey port: its identity is read
                // from the device and mapped to a record through the system number, then group and
                // UID.
                if (cKey == null)
                {
                    LogManager.LogTechnical("CKeyActions.DisableCKey.NoCKeyParametersProvided");

                    LogManager.LogTechnical("CKeyActions.DisableCKey.ReadCKeyIdentity");
                    var identity = CLIQAPI.Information.ReadElementIdentity(CLIQAPIPDPort.SystemKey);

                    LogManager.LogTechnical("CKeyActions.DisableCKey.GetSystem");
                    SystemData system = ServiceLocator.Current.GetService<ISystemsService>().GetSystemInDatabaseBySystemNumber(identity.MKS);

                    LogManager.LogTechnical("CKeyActions.DisableCKey.GetCKeyInDatabaseByCLIdentity");
                    cKey = cKeysService.GetCKeyInDatabaseByCLIQOIdentity(system.ID, identity.Group, identity.UID);
                }

                LogManager.LogTechnical("CKeyActions.DisableCKey.DisableCKeyInDatabase");
                cKeysService.DisableCKey(cKey);

                LogManager.LogTechnical("CKeyActions.DisableCKey.ClearCLIQAPIData");
                // Uses the record's system ID, group and UID, so the passed key and the looked-up
                // key both reach this call the same way.
                ServiceLocator.Current.GetService<ICLIQAPISystemKeys>().DisableSystemKey(cKey.IDSystem, cKey.CLIQGroup, cKey.CLIQUID);

                // Raised only after both disable steps succeed; an exception in either skips the
                // message.
                MessageManager.Process(new AuthenticatedCKeyDisabledMessage());
            }
            catch(CustomException ex)
            {
                LogManager.LogException(ex);
                // A CustomException shows its own user text; any other exception shows the generic
                // disabling error instead.
                MessageDialogManager.ShowError(ex.ToUserText());
            }
            catch(Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager["ErrorDisablingCKeyText"]);
            }
        }

        // ----------------------------------------------------------------

        public void MarkCKeyAsBroken(CKey cKey)
        {
            // Marks a key Broken after type, ownership and confirmation checks. Its pending
            // cylinder jobs are released, a handed-out key is handed in, and the status is saved,
            // all within one transaction scope. The business log, success dialog and
            // CKeyUpdatedMessage follow only after the scope block ends; any exception shows one
            // generic dialog instead.
            LogManager.LogTechnical("CKeyActions.MarkCKeyAsBroken");

            ICylinderJobsService cylinderJobsService = ServiceLocator.Current.GetService<ICylinderJobsService>();
            ICKeyTasksService cKeyTasksService = ServiceLocator.Current.GetService<ICKeyTasksService>();
            ICKeysService cKeysService = ServiceLocator.Current.GetService<ICKeysService>();

            try
            {
                // Check if the CKey can mark as lost
                // we can't mark the Master CKey as Lost/Broken
                switch (cKey.Type)
                {
                    // Master and Replacement keys leave without any message; the switch has no
                    // default, so every other type continues.
                    case CKeyType.Master:
                        {
                            // Return because we can't delete master key as it is stored on database
                            return;
                        }
                    case CKeyType.Replacement:
                        {
                            // Return because we can't delete replacement key as it is stored on database
                            return;
                        }
                }

                if (cKey.ID == ProgramContext.Current.Authentication.AuthenticatedCKey.ID)
                {
                    // Key can't be mark as lost because is the own user Key inserted
                    MessageDialogManager.ShowInformation(LanguageManager["CKeyCanNotBeMarkedAsLostBecauseIsYourOwnCKeyText"]);
                    return;
                }

                // ---

                if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager["AreYouSureMarkCKeyAsBrokenText"]) != MessageDialogButtonType.Yes)
                {
                    return;
                }

                // ---
                // Now we show the view to allow user set notes.
                // ---
                ViewBrokenLostNotes v = ViewManager.ShowViewDialog<ViewBrokenLostNotes>("BrokenLostNotesTitleText");

                // Nothing is written unless the notes dialog left a BrokenLostNotesParameter.
                if (!ParameterManager.ExistsParameter<BrokenLostNotesParameter>())
                {
                    return;
                }

                var parameter = ParameterManager.GetParameter<BrokenLostNotesParameter>();

                // All database writes below share this scope: job releases, task deletions,
                // cylinder status, the status history entry, any hand-in and the key update.
                // Complete is reached only if none of them throws, and the null-conditional allows
                // GenerateTransactionScope to return null.
                using (var scope = DatabaseManager.GenerateTransactionScope())
                {
                    var matchingCylinderJobs = cylinderJobsService.GetPendingCylinderJobsByCKey(cKey);

                    // The job count is read once before the loop; each pending job of this key
                    // goes back to Planned with IDCKey set to 0, and its key tasks are deleted.
                    for (int i = 0, ic = matchingCylinderJobs.Count; i < ic; i++)
                    {
                        var job = matchingCylinderJobs[i];

                        job.Status = JobStatus.Planned;
                        job.IDCKey = 0;

                        cylinderJobsService.UpdateCylinderJob(job);

                        // Delete CKey Task associated to the key
                        cKeyTasksService.DeleteCKeyTasksByJob(job);

                        // Check if cylinder still has pending jobs
                        if (cylinderJobsService.GetCylinderJobsBySystem(job.IDSystem).ToList().FindAll((c) => { return c.Cylinder.ID == job.Cylinder.ID && c.Status == JobStatus.Pending; }).Count == 0)
                        {
                            // Planned Job
                            job.Cylinder.JobElementStatus = JobElementStatus.CylinderPlanned;

                            // The cylinder returns to CylinderPlanned only when no job in its
                            // system for that cylinder is still Pending; for example, a cylinder
                            // that also has a pending job for a different key keeps its current
                            // status.
                            ServiceLocator.Current.GetService<ICylindersService>().UpdateCylinder(job.Cylinder);
                        }
                    }

                    // The history entry, stamped with local time and the dialog's notes, is added
                    // before the key's own Status changes.
                    ServiceLocator.Current.GetService<IStatusChangedActions>().AddStatusChange(cKey, DateTime.Now, CKeyStatus.Broken, parameter.Notes);

                    // This test still sees the status the key had on entry, because Broken is
                    // assigned only afterwards. A handed-out key is handed in with a HandIn built
                    // from its hand-out ID.
                    if(cKey.Status == CKeyStatus.HandedOut)
                    {
                        // In this point CKey was already updated to New status
                        ServiceLocator.Current.GetService<IHandInActions>().HandInCKey(GenerateHandInData(cKey), true);
                    }

                    cKey.Status = CKeyStatus.Broken;
                    cKeysService.UpdateCKey(cKey);
                    scope?.Complete();
                }

                // Uses the same message type and tag as MarkCKeyAsLost, identifying the key by AA
                // code, current system number, the CKey F code, group and UID.
                LogManager.LogBusiness(new LogBusinessSetCKeyAsLostMessage(LogManager.GetCurrentUserInformation(),
                    new LogBusinessCLIQEntityIDInformation(ServiceLocator.Current.GetService<IConfigurationService>().Configuration.AACode.ToLogBusiness(),
                            ProgramContext.Current.System.CurrentSystem.SystemNumber,
                            LogBusinessEntityFCode.CKey,
                            cKey.CLIQGroup,
                            cKey.CLIQUID),
                    "CKeyMarkedAsBrokenOrLost"));

                // Here the success dialog comes before the CKeyUpdatedMessage; MarkCKeyAsLost
                // sends the message first.
                MessageDialogManager.ShowInformation(LanguageManager["CKeySigntedBrokenSuccessfullyText"]);
                MessageManager.Send(new CKeyUpdatedMessage(cKey));
            }
            catch(Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowInformation(LanguageManager["ErrorMarkingCKeyAsBroken"]);
            }
        }

        // ----------------------------------------------------------------

        public void MarkCKeyAsLost(CKey cKey, string message = null)
        {
            // Same flow as MarkCKeyAsBroken but with status Lost. The caller may supply its own
            // confirmation text, and no hand-in is done.
            LogManager.LogTechnical("CKeyActions.MarkCKeyAsLost");

            ICylinderJobsService cylinderJobsService = ServiceLocator.Current.GetService<ICylinderJobsService>();
            ICKeyTasksService cKeyTasksService = ServiceLocator.Current.GetService<ICKeyTasksService>();
            ICKeysService cKeysService = ServiceLocator.Current.GetService<ICKeysService>();

            try
            {
                // Check if the CKey can mark as lost
                // we can't mark the Master CKey as Lost/Broken
                switch (cKey.Type)
                {
                    case CKeyType.Master:
                        {
                            // Return because we can't delete master key as it is stored on database
                            return;
                        }
                    case CKeyType.Replacement:
                        {
                            // Return because we can't delete replacement key as it is stored on database
                            return;
                        }
                }

                if (cKey.ID == ProgramContext.Current.Authentication.AuthenticatedCKey.ID)
                {
                    // Key can't be mark as lost because is the own user Key inserted
                    MessageDialogManager.ShowInformation(LanguageManager["CKeyCanNotBeMarkedAsLostBecauseIsYourOwnCKeyText"]);
                    return;
                }

                // ---

                if (string.IsNullOrEmpty(message))
                {
                    // A null or empty message falls back to the standard lost-key question.
                    message = LanguageManager["AreYouSureMarkCKeyAsLostText"];
                }

                if (MessageDialogManager.ShowQuestion_No_Yes(message) != MessageDialogButtonType.Yes)
                {
                    return;
                }

                // ---
                // Now we show the view to allow user set notes.
                // ---
                ViewBrokenLostNotes v = ViewManager.ShowViewDialog<ViewBrokenLostNotes>("BrokenLostNotesTitleText");

                if (!ParameterManager.ExistsParameter<BrokenLostNotesParameter>())
                {
                    return;
                }

                var parameter = ParameterManager.GetParameter<BrokenLostNotesParameter>();

                // Written under one scope as in MarkCKeyAsBroken. A handed-out key is not handed
                // in here; ReturnCKeyToSystem does that later when a lost key with a user goes
                // back to InStock.
                using (var scope = DatabaseManager.GenerateTransactionScope())
                {
                    var matchingCylinderJobs = cylinderJobsService.GetPendingCylinderJobsByCKey(cKey);

                    for (int i = 0, ic = matchingCylinderJobs.Count; i < ic; i++)
                    {
                        var job = matchingCylinderJobs[i];

                        job.Status = JobStatus.Planned;
                        job.IDCKey = 0;

                        cylinderJobsService.UpdateCylinderJob(job);

                        // Delete CKey Task associated to the key
                        cKeyTasksService.DeleteCKeyTasksByJob(job);

                        // Check if cylinder still has pending jobs
                        if (cylinderJobsService.GetCylinderJobsBySystem(job.IDSystem).ToList().FindAll((c) => { return c.Cylinder.ID == job.Cylinder.ID && c.Status == JobStatus.Pending; }).Count == 0)
                        {
                            // Planned Job
                            job.Cylinder.JobElementStatus = JobElementStatus.CylinderPlanned;

                            ServiceLocator.Current.GetService<ICylindersService>().UpdateCylinder(job.Cylinder);
                        }
                    }

                    ServiceLocator.Current.GetService<IStatusChangedActions>().AddStatusChange(cKey, DateTime.Now, CKeyStatus.Lost, parameter.Notes);

                    // Set after the history entry so both refer to the same transition, then saved
                    // within the same scope.
                    cKey.Status = CKeyStatus.Lost;

                    cKeysService.UpdateCKey(cKey);
                    scope?.Complete();
                }

                LogManager.LogBusiness(new LogBusinessSetCKeyAsLostMessage(LogManager.GetCurrentUserInformation(),
                    new LogBusinessCLIQEntityIDInformation(ServiceLocator.Current.GetService<IConfigurationService>().Configuration.AACode.ToLogBusiness(),
                            ProgramContext.Current.System.CurrentSystem.SystemNumber,
                            LogBusinessEntityFCode.CKey,
                            cKey.CLIQGroup,
                            cKey.CLIQUID),
                    "CKeyMarkedAsBrokenOrLost"));

                MessageManager.Send(new CKeyUpdatedMessage(cKey));
                MessageDialogManager.ShowInformation(LanguageManager["CKeySigntedLostSuccessfullyText"]);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowInformation(LanguageManager["ErrorMarkingCKeyAsBroken"]);
            }
        }

        // ----------------------------------------------------------------

        public void ReturnCKeyToSystem(CKey cKey)
        {
            // Puts a key back into the system. It asks for confirmation, checks whether this key
            // sits in the Key port, lets the user choose the new status when the key has a user,
            // and collects notes. Then, in one scope, it deletes the key's LOT if the key was
            // inserted, hands in a lost key returning to stock, records the status change and
            // saves the key.
            LogManager.LogTechnical("CKeyActions.ReturnCKeyToSystem");

            ICKeysService cKeysService = ServiceLocator.Current.GetService<ICKeysService>();
            IStatusChangedActions statusChangedActions = ServiceLocator.Current.GetService<IStatusChangedActions>();
            IAuthenticationActions authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();

            try
            {
                if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager["AreYouSureYouWantReturnCKeyToSystem"]) != MessageDialogButtonType.Yes)
                {
                    return;
                }

                // ---

                bool needsToDeleteLOT = CheckCKeyIsInserted(cKey, true);

                // needsToDeleteLOT is true only when this very key is in the Key port; with
                // firstCheck true the check never prompts, so an absent key just skips LOT
                // deletion. A key without a user (IDUser 0) skips the options dialog and returns
                // as InStock.
                CKeyStatus cKeyStatus = CKeyStatus.InStock;
                bool handInLostCKey = false;

                if (cKey.IDUser != 0)
                {
                    // The setup parameter gives the key to the options dialog, which must leave a
                    // ReturnToSystemOptionsParameter; its KeyStatus is cast to CKeyStatus.
                    ParameterManager.AddParameter(new SetupReturnToSystemOptionsParameter(cKey));
                    ViewReturnToSystemOptions viewReturnToSystemOptions = ViewManager.ShowViewDialog<ViewReturnToSystemOptions>("ReturnToSystemOptionsTitleText");

                    if (!ParameterManager.ExistsParameter<ReturnToSystemOptionsParameter>())
                    {
                        return;
                    }

                    var parameterReturnToSystemOptions = ParameterManager.GetParameter<ReturnToSystemOptionsParameter>();

                    // handInLostCKey is set only for a Lost key going to InStock; for example, a
                    // Lost key returned with any other chosen status is not handed in.
                    if (cKey.Status == CKeyStatus.Lost)
                    {
                        if ((CKeyStatus)parameterReturnToSystemOptions.KeyStatus == CKeyStatus.InStock)
                        {
                            handInLostCKey = true;
                        }
                    }

                    cKeyStatus = (CKeyStatus)parameterReturnToSystemOptions.KeyStatus;
                }

                // ---

                ViewBrokenLostNotes viewBrokenLostNotes = ViewManager.ShowViewDialog<ViewBrokenLostNotes>("BrokenLostNotesTitleText");
                // As in the broken and lost flows, nothing is written unless the notes dialog left
                // a BrokenLostNotesParameter.
                if (!ParameterManager.ExistsParameter<BrokenLostNotesParameter>())
                {
                    return;
                }

                var parameterBrokenLostNotes = ParameterManager.GetParameter<BrokenLostNotesParameter>();

                using (var scope = DatabaseManager.GenerateTransactionScope())
                { 
                    // LOT deletion runs inside the scope before any database write. A failed
                    // authentication or a device error returns from within the using block, so
                    // Complete is never reached and nothing is saved.
                    if (needsToDeleteLOT)
                    {
                        try
                        {
                            // Authenticates the key in the Key port, not the SystemKey port, and
                            // only an Authenticated result lets DeleteCKeyLOT run.
                            if (authenticationActions.AuthenticateCKey(CLIQAPIPDPort.Key, true, true, false) != CLIQAPICKeyAuthenticationResult.Authenticated)
                            {
                                MessageDialogManager.ShowError(LanguageManager["ErrorDeletingLOT.AuthenticationError"]);
                                return;
                            }

                            // Delete LOT in the CKey
                            CLIQAPI.CKeyTasks.DeleteCKeyLOT(CLIQAPIPDPort.Key);
                        }
                        catch(Exception ex)
                        {
                            // Device errors here are caught locally, so they show the LOT error
                            // text instead of the outer in-stock error.
                            MessageDialogManager.ShowError(LanguageManager["ErrorDeletingLOT.AuthenticationError"]);
                            LogManager.LogException(ex);
                            return;
                        }
                    }
                    
                    if (handInLostCKey)
                    {
                        // The hand-in happens before the status change, with the HandIn built from
                        // the key's current hand-out ID.
                        ServiceLocator.Current.GetService<IHandInActions>().HandInCKey(GenerateHandInData(cKey), true);
                    }

                    // Records the chosen status, which is InStock for a key without a user.
                    statusChangedActions.AddStatusChange(cKey, DateTime.Now, cKeyStatus, parameterBrokenLostNotes.Notes);

                    cKey.Status = cKeyStatus;

                    cKeysService.UpdateCKey(cKey);
                    scope?.Complete();
                }

                // Logged only after the scope block has run to its end; the early returns above
                // skip this entry.
                LogManager.LogBusiness(new LogBusinessReturnCKeyToSystemMessage(LogManager.GetCurrentUserInformation(),
                    new LogBusinessCLIQEntityIDInformation(ServiceLocator.Current.GetService<IConfigurationService>().Configuration.AACode.ToLogBusiness(),
                            ProgramContext.Current.System.CurrentSystem.SystemNumber,
                            LogBusinessEntityFCode.CKey,
                            cKey.CLIQGroup,
                            cKey.CLIQUID),
                    "CKeyReturnedToSystem"));

                MessageManager.Send(new CKeyUpdatedMessage(cKey));
                MessageDialogManager.ShowInformation(LanguageManager["CKeySigntedInStockSuccessfullyText"]);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowInformation(LanguageManager["ErrorMarkingCKeyAsInStockText"]);
            }
        }

        // ----------------------------------------------------------------

        public void ResetCKeyPINInKeyPort(CKey selectedItem)
        {
            // Only shows the demo-limitations notice; the key passed in is not used.
            MessageDialogManager.ShowDemo(LanguageManager["DemoModeLimitationsText"]);
        }

        // ----------------------------------------------------------------

        public bool SetCKeyFirmwareUpgradeMode(CKey cKey, bool setToFirmwareUpgradeMode)
        {
            // The flag is set on the passed object before saving, so if UpdateCKey throws, the
            // object still holds the new value while false is returned after the error dialog.
            try
            {
                ICKeysService cKeysService = ServiceLocator.Current.GetService<ICKeysService>();

                cKey.UpgradeCylinderFirmwaresMode = setToFirmwareUpgradeMode;

                cKeysService.UpdateCKey(cKey);

                return true;
            }
            catch(Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager["ErrorUpdatingCKeyFirmwareUpgradeModeText"]);
                return false;
            }
        }

        // ----------------------------------------------------------------

        public void UpdateCKeyTotalMemorySizeIfNeeded(CLIQAPIPDPort pdPort, CKey cKey)
        {
            // Resolves the ICLIQAPI service from the locator for this read.
            var cliqapi = ServiceLocator.Current.GetService<ICLIQAPI>();

            try
            {
                // Compares the stored size with LOALMaxSize on every call and saves only on a
                // difference; for example, a stored 0 and a read 2048 set 2048 and save, while
                // equal values cause no database write.
                var memoryInformation = cliqapi.Information.ReadCKeyListSizes(pdPort);

                // On first Key programing the value of TotalMemorySize is set to 0, we need to update this value using data read from the key
                if (cKey.TotalMemorySize != memoryInformation.LOALMaxSize)
                {
                    cKey.TotalMemorySize = memoryInformation.LOALMaxSize;

                    ServiceLocator.Current.GetService<ICKeysService>().UpdateCKey(cKey);
                }
            }
            catch(Exception ex)
            {
                // Failures are only logged: no dialog appears and the caller sees no error.
                LogManager.LogException(ex);
            }
        }

        // ----------------------------------------------------------------

        private ElvoTor.DataModel.HandIn GenerateHandInData(CKey cKey)
        {
            // Builds an unsaved HandIn for the key's current hand-out, stamped with local time and
            // a localized text; HandInCKey receives it in both the broken and return flows.
            return new ElvoTor.DataModel.HandIn()
            {
                IDSystem = cKey.IDSystem,
                CreationDateTime = DateTime.Now,
                IDHandOut = cKey.IDHandOut,
                HandInText = LanguageManager["CKeyReturnedToSystemText"]
            };
        }

        // ----------------------------------------------------------------

        private bool CheckCKeyIsInserted(CKey cKey, bool firstCheck)
        {
            // Returns true only when the key in the Key port matches this record's AA code, the
            // current system number, the Level3CKey F code, and the record's group and UID. With
            // firstCheck true, every non-OK result returns false at once, so the loop runs a
            // single time. With firstCheck false, a missing key or another error prompts Retry or
            // Cancel, and Retry checks again.
            var cliqAPIActions = ServiceLocator.Current.GetService<ICLIQAPIActions>();
            var config = ServiceLocator.Current.GetService<IConfigurationService>();

            // setup for the input arguments
            while(true)
            {
                var checkResult = cliqAPIActions.IsSameElementInserted(CLIQAPIPDPort.Key,
                                                                       (CLIQAPIAACompany)config.Configuration.AACode.Value,
                                                                       ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                                                       CLIQAPIFCode.Level3CKey,
                                                                       cKey.CLIQGroup,
                                                                       cKey.CLIQUID);
                switch (checkResult)
                {
                    case SameElementInsertedResult.OK:
                        {
                            return true;
                        }

                    // A disconnected PD returns false without a prompt, even when firstCheck is
                    // false.
                    case SameElementInsertedResult.LocalPDNotConnected:
                        {
                            return false;
                        }

                    case SameElementInsertedResult.ElementNotInserted:
                        {
                            // Check needed because we are trying to use the key
                            if (firstCheck)
                            {
                                return false;
                            }

                            // If it fails means the user doesn't introduce the CKey --> Show message with try again / cancel
                            if (MessageDialogManager.ShowInformation_Cancel_Retry(LanguageManager["PleaseInsertBackCKeyInTheKeyPortText"]) != MessageDialogButtonType.Retry)
                            {
                                // LOT Process cancelled. Return error;
                                // If we press cancel we leave the LOT incomplete in the database so doesn't matter because will be find on next
                                // programming with the flag DeletingLOT = true
                                return false;
                            }

                            // break leaves the switch, not the while, so the key is checked again
                            // after Retry.
                            break;
                        }

                    default:
                        {
                            // Check needed because we are trying to use the key
                            if (firstCheck)
                            {
                                return false;
                            }

                            if (MessageDialogManager.ShowInformation_Cancel_Retry(LanguageManager["ErrorReadingCKeyPleaseTryAgainText"]) != MessageDialogButtonType.Retry)
                            {
                                // LOT Process cancelled. Return error;
                                // If we press cancel we leave the LOT incomplete in the database so doesn't matter because will be find on next
                                // programming with the flag DeletingLOT = true
                                return false;
                            }

                            // Same as above: after Retry the loop repeats the whole identity
                            // comparison.
                            break;
                        }
                }
            }
        }

        // ----------------------------------------------------------------
    }
}
