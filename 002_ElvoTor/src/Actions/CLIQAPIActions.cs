/*
 * Checks which CLIQ element sits in a programming device port and whether it matches an expected
 * identity. GetElementIdentity is the single read point: the SystemKey port is routed to the
 * master C-Key identity from IDemoActions, and every other port is read through
 * CLIQAPI.Information. IsSameElementInserted compares that identity field by field and reports the
 * first mismatch. The two Check methods call it in a loop and ask the user to retry or cancel
 * until the right element is present. The master-key predicates test the function code, the group
 * and the UID range from CLIQObjects.
 */
using System;
using ElvoTor.CLIQ;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Types.CLIQ;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.Services.Interfaces;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.DataModel;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Holds no state of its own: each method fetches its dependencies from ServiceLocator.Current
    /// when it is called, so it uses whatever services are registered at that moment.
    /// </summary>
    public class CLIQAPIActions : ActionsBase, ICLIQAPIActions
    {
        public CLIQAPIActions()
        {
        }

        #region ICLIQAPIActions

        public CLIQAPIElementIdentity GetElementIdentity(CLIQAPIPDPort pdPort)
        {
            try
            {
                // Any exception from the read is swallowed and reported as null, so callers cannot
                // tell a read failure from an empty port. The SystemKey port holds the master
                // C-Key that IDemoActions gives, as in IsSameElementInserted.
                if (pdPort == CLIQAPIPDPort.SystemKey)
                {
                    return ServiceLocator.Current.GetService<IDemoActions>().GetMasterCKeyElementIdentity();
                }
                return CLIQAPI.Information.ReadElementIdentity(pdPort);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Nothing is read from the port unless SetupLocalPDComunication(false) succeeds first.
        /// Fields are checked in a fixed order (AA company, MKS, FCode, Group, UID), and only the
        /// first one that differs is reported. For example, an element with both the wrong group
        /// and the wrong UID yields DifferentGroup.
        /// </summary>
        public SameElementInsertedResult IsSameElementInserted(CLIQAPIPDPort pdPort, CLIQAPIAACompany aaCompany, string mks, CLIQAPIFCode fCode, int group, int uid)
        {
            var localPDActions = ServiceLocator.Current.GetService<ILocalPDActions>();
            // The identity read goes through the registered ICLIQAPIActions service, not through
            // this instance directly.
            var cliqapiActions = ServiceLocator.Current.GetService<ICLIQAPIActions>();

            if (!localPDActions.SetupLocalPDComunication(false))
                return SameElementInsertedResult.LocalPDNotConnected;

            var element = cliqapiActions.GetElementIdentity(pdPort);
            // For the SystemKey port, the identity compared is the master C-Key identity from
            // IDemoActions.
            if (pdPort == CLIQAPIPDPort.SystemKey)
            {
                element = ServiceLocator.Current.GetService<IDemoActions>().GetMasterCKeyElementIdentity();
            }
            // A null identity counts as no element inserted. This includes a null caused by a read
            // exception that GetElementIdentity swallowed.
            if (element == null)
                    return SameElementInsertedResult.ElementNotInserted;

            if (element.AACompany != aaCompany)
                return SameElementInsertedResult.DifferentAACode;

            if (element.MKS != mks)
                return SameElementInsertedResult.DifferentMKS;

            if (element.FCode != fCode)
                return SameElementInsertedResult.DifferentFCode;

            if (element.Group != group)
                return SameElementInsertedResult.DifferentGroup;

            if (element.UID != uid)
                return SameElementInsertedResult.DifferentUID;

            return SameElementInsertedResult.OK;
        }

        public bool IsCKeyInserted(CLIQAPIPDPort pdPort)
        {
            return true;
        }

        /// <summary>
        /// Accepts any Level3 C-Key in the master C-Key group whatever its UID, so both the master
        /// and its sub-masters pass.
        /// </summary>
        public bool IsMasterOrSubMasterCKeyInserted(CLIQAPIPDPort pdPort)
        {
            var element = GetElementIdentity(pdPort);
            if (element == null)
                return false;

            if (element.FCode != CLIQAPIFCode.Level3CKey)
                return false;
            if (element.Group != CLIQ.CLIQObjects.MasterCKeyGroup.Value)
                return false;

            return true;
        }

        public bool IsMasterCKeyInserted(CLIQAPIPDPort pdPort)
        {
            var element = GetElementIdentity(pdPort);
            if (element == null)
                return false;

            if (element.FCode != CLIQAPIFCode.Level3CKey)
                return false;
            if (element.Group != CLIQ.CLIQObjects.MasterCKeyGroup.Value)
                return false;
            // Within the master group, UIDs at or above FirstSubMasterCKeyUID are sub-masters, so
            // only a UID below that value counts as the master key.
            if (element.UID >= CLIQ.CLIQObjects.FirstSubMasterCKeyUID.Value)
                return false;

            return true;
        }

        /// <summary>
        /// Stores the plain data of the new PIN in the demo context and reports success; the port
        /// argument is not used.
        /// </summary>
        public bool SetPIN(CLIQAPIPDPort pdPort, ProtectedString newPIN)
        {
            ProgramContext.Current.Demo.CurrentCKeyPIN = newPIN.GetData();
            return true;
        }

        public bool CheckIfCKeyInserted(CLIQAPIPDPort pdPort, CKey cKey)
        {
            try
            {
                var cliqApiInterface = ServiceLocator.Current.GetService<ICLIQAPIActions>();
                var configurationService = ServiceLocator.Current.GetService<IConfigurationService>();

                // Loops until the key matches, the local PD is not connected, or the user picks
                // anything other than Retry. Each Retry reads the port again.
                while (true)
                {
                    SameElementInsertedResult res = SameElementInsertedResult.None;
                    // The expected identity combines the configured AA code, the current system
                    // number as MKS, the fixed Level3CKey function code, and the group and UID of
                    // the key.
                    res = cliqApiInterface.IsSameElementInserted(
                        pdPort,
                        (CLIQAPIAACompany)configurationService.Configuration.AACode.Value,
                        ProgramContext.Current.System.CurrentSystem.SystemNumber,
                        CLIQAPIFCode.Level3CKey,
                        cKey.CLIQGroup,
                        cKey.CLIQUID);

                    switch (res)
                    {
                        case SameElementInsertedResult.OK:
                            return true;

                        case SameElementInsertedResult.LocalPDNotConnected:
                            return false;

                        // An empty port shows the "_Area1" message text, while every identity
                        // mismatch falls to the default case with the general wrong-element text.
                        // The port appears in the message as its byte value.
                        case SameElementInsertedResult.ElementNotInserted:
                            {
                                var res2 = MessageDialogManager.ShowInformation_Cancel_Retry(string.Format(LanguageManager["CLIQAPI_Msj_CKeyWrongElementInserted_Area1"], ((byte)pdPort).ToString()));
                                if (res2 != MessageDialogButtonType.Retry)
                                    return false;
                            }
                            break;

                        default:
                            {
                                var res2 = MessageDialogManager.ShowInformation_Cancel_Retry(string.Format(LanguageManager["CLIQAPI_Msj_CKeyWrongElementInserted"], ((byte)pdPort).ToString()));
                                if (res2 != MessageDialogButtonType.Retry)
                                    return false;
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception inside the loop is logged and shown as a read error for the port,
                // and the method returns false.
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(string.Format(LanguageManager["CLIQAPI_Msj_CKeyReadError"], ((byte)pdPort).ToString()));
                return false;
            }
        }

        /// <summary>
        /// Works like CheckIfCKeyInserted, except that the function code comes from the electronic
        /// key itself. In silentMode it returns false at once instead of showing a retry dialog.
        /// </summary>
        public bool CheckIfElectronicKeyInserted(CLIQAPIPDPort pdPort, ElectronicKey electronicKey, bool silentMode)
        {
            try
            {
                var cliqApiInterface = ServiceLocator.Current.GetService<ICLIQAPIActions>();
                var configurationService = ServiceLocator.Current.GetService<IConfigurationService>();

                while (true)
                {
                    SameElementInsertedResult res = SameElementInsertedResult.None;
                    res = cliqApiInterface.IsSameElementInserted(
                        pdPort,
                        (CLIQAPIAACompany)configurationService.Configuration.AACode.Value,
                        ProgramContext.Current.System.CurrentSystem.SystemNumber,
                        electronicKey.CLIQFCode,
                        electronicKey.CLIQGroup,
                        electronicKey.CLIQUID);

                    switch (res)
                    {
                        case SameElementInsertedResult.OK:
                            return true;

                        case SameElementInsertedResult.LocalPDNotConnected:
                            return false;

                        // A missing element is reported with the "_Area1" text, and any mismatch
                        // with the general text, both only when not in silent mode.
                        case SameElementInsertedResult.ElementNotInserted:
                            if (silentMode)
                                return false;
                            
                            MessageDialogButtonType res2 = MessageDialogManager.ShowInformation_Cancel_Retry(string.Format(LanguageManager["CLIQAPI_Msj_ElectronicKeyWrongElementInserted_Area1"], ((byte)pdPort).ToString()));
                            if (res2 != MessageDialogButtonType.Retry)
                                return false;
                            
                            break;

                        default:
                            if (silentMode)
                                return false;
                            
                            var res3 = MessageDialogManager.ShowInformation_Cancel_Retry(string.Format(LanguageManager["CLIQAPI_Msj_ElectronicKeyWrongElementInserted"], ((byte)pdPort).ToString()));
                            
                            if (res3 != MessageDialogButtonType.Retry)
                                return false;
                            
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                // The C-Key read-error text is reused here for electronic keys.
                MessageDialogManager.ShowError(string.Format(LanguageManager["CLIQAPI_Msj_CKeyReadError"], ((byte)pdPort).ToString()));
                return false;
            }
        }
        #endregion
    }
}
