/*
 * Carries out the follow-up work after a controller lock result reports renewed certificates: it
 * pulls new certificate material from the controller service, confirms it back, and stores or
 * applies it locally. Flags in the lock result choose which of three steps run, and each step acts
 * only when its fetch call returns OK. Connection-status monitoring and notifications are paused
 * before the steps and resumed on both the success and the failure path. The RenewCertificates
 * progress view is closed at the end either way.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.UIModel;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Context;
using ElvoTor.Messages;
using ElvoTor.Messages.Remote;
using ElvoTor.Managers.Logs;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.RestUtils;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using System.Security.Cryptography.X509Certificates;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.Managers.Locations.Interfaces;
using System.IO;
using ElvoTor.Managers.Notifications.Interfaces;
using ElvoTor.Utils;
using ElvoTor.Managers.License.Interfaces;

namespace ElvoTor.Actions
{
    public partial class ControllerActions : ActionsBase, IControllerActions
    {
        /// <summary>
        /// Handles the three renewal kinds the controller reported, in a fixed order: wall devices,
        /// then the local management certificate, then the controller itself. Returns false if
        /// saving the new management certificate throws or any other exception escapes. In both
        /// cases the failure message is shown and the paused timer and notifications are restarted.
        /// </summary>
        public async Task<bool> RenewCertificatesAsync(RestResult<ControllerStatus> lockControllerResult, Controller controller)
        {
            // These lookups sit outside the try block, so anything thrown here escapes the method
            // without the failure dialog, before anything has been paused.
            IControllersService controllersService = ServiceLocator.Current.GetService<IControllersService>();
            IProgressViewActions progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();
            IRemotePDsService remotePDsService = ServiceLocator.Current.GetService<IRemotePDsService>();
            // Used only to build the renewal parameters for each wall device below.
            ICLIQAPI brisaniaAPI = ServiceLocator.Current.GetService<ICLIQAPI>();

            try
            {
                // Connection monitoring and notifications stay paused while the controller's
                // certificates change and it restarts. They are resumed when the renewal ends.
                MessageManager.Send(new PauseConnectionStatusTimerRequestMessage());
                ServiceLocator.Current.GetService<INotificationsManager>().Stop();

                // lockControllerResult.Data must be non-null. If it is null, the exception lands
                // in the catch and the renewal is reported as failed.
                if (lockControllerResult.Data.WallPDCertificatesRenewed)
                {
                    LogManager.LogRemote("GetWallPDCertifcatesRenewalSummaryAsync");
                    RestResult<List<WallPDCertificateRenewalInformation>> restResultCRIList = await controllersService.GetWallPDCertifcatesRenewalSummaryAsync();
                    LogManager.LogRemote("GetWallPDCertifcatesRenewalSummaryAsync complete: " + restResultCRIList.StatusCode);

                    // A non-OK summary skips the whole wall-device step without reporting an
                    // error, and processing moves on to the next step.
                    if (restResultCRIList.IsOK())
                    {
                        List<WallPDCertificateRenewalConfirmation> wallPDCertificateRenewalConfirmationList = new List<WallPDCertificateRenewalConfirmation>();
                        // With zero entries, the list stays empty and no confirmation call is
                        // made.
                        var count = restResultCRIList.Data.Count;
                        LogManager.LogRemote("renewRemotePDCertificateInformationCount: " + count);

                        for (int i = 0; i < count; i++)
                        {
                            // Entries with no matching local device for the current system, group
                            // and UID are dropped, so the confirmation list can be shorter than
                            // the summary.
                            RemotePD remotePD = remotePDsService.GetRemotePDByGRUID(ProgramContext.Current.System.CurrentSystem.ID, restResultCRIList.Data[i].Group, restResultCRIList.Data[i].UID);

                            if (remotePD is not null)
                            {
                                // Both contents arrive as base64 and are turned into ASCII text.
                                // Invalid base64 throws FormatException, which fails the whole
                                // renewal through the outer catch.
                                byte[] privateContentByteArray = Convert.FromBase64String(restResultCRIList.Data[i].PrivateContent);
                                string privateContentString = System.Text.Encoding.ASCII.GetString(privateContentByteArray);

                                byte[] certContentByteArray = Convert.FromBase64String(restResultCRIList.Data[i].CertContent);
                                string certContentString = System.Text.Encoding.ASCII.GetString(certContentByteArray);

                                // The parameter string is built from the local device record plus
                                // the decoded key and certificate text.
                                string renewalParameters = brisaniaAPI.RemotePD.GenerateRemotePDRenewalCertificateParameters(remotePD, privateContentString, certContentString);
                                var wallPDCertificateRenewalConfirmation = new WallPDCertificateRenewalConfirmation();
                                // Apart from the renewal parameters, the confirmation fields come
                                // from local configuration and the local device record, not from
                                // the summary entry.
                                wallPDCertificateRenewalConfirmation.AACode = (byte)ConfigurationService.GetConfigurationAACode().Value;
                                wallPDCertificateRenewalConfirmation.MKS = ProgramContext.Current.System.CurrentSystem.SystemNumber;
                                wallPDCertificateRenewalConfirmation.FCode = ((byte)ConvertRemoteDeviceTypeToCLIQAPIFCode(remotePD.Type));
                                wallPDCertificateRenewalConfirmation.Group = remotePD.BRISANIAGroup;
                                wallPDCertificateRenewalConfirmation.UID = remotePD.CLIQUID;
                                wallPDCertificateRenewalConfirmation.RenewalParameters = renewalParameters;
                                wallPDCertificateRenewalConfirmationList.Add(wallPDCertificateRenewalConfirmation);
                            }
                        }

                        // Confirmation is sent only when at least one device matched. Its result
                        // is logged but not checked, so a failed confirmation does not change the
                        // outcome.
                        if (wallPDCertificateRenewalConfirmationList.Count > 0)
                        {
                            LogManager.LogRemote("ConfirmWallPDCertifcatesRenewalAsync");
                            RestResult<bool> restResultConfirmCP = await controllersService.ConfirmWallPDCertifcatesRenewalAsync(wallPDCertificateRenewalConfirmationList);
                            LogManager.LogRemote("ConfirmWallPDCertifcatesRenewalAsync complete: " + restResultConfirmCP.StatusCode);
                        }
                    }
                }

                if (lockControllerResult.Data.CLMCertificateRenewed)
                {
                    LogManager.LogRemote("GetCLMCertifcateRenewalInformationAsync");
                    // The information fetched here supplies the filename and content of the
                    // certificate saved after confirmation.
                    RestResult<CLMCertificateRenewalInformation> restResultCLMCPI = await controllersService.GetCLMCertifcateRenewalInformationAsync();
                    LogManager.LogRemote("GetCLMCertifcateRenewalInformationAsync complete: " + restResultCLMCPI.StatusCode);

                    if (restResultCLMCPI.IsOK())
                    {

                        LogManager.LogRemote("ConfirmCLMCertifcateRenewalAsync");
                        RestResult<bool> restResultConfirmCP = await controllersService.ConfirmCLMCertifcateRenewalAsync();
                        LogManager.LogRemote("ConfirmCLMCertifcateRenewalAsync complete: " + restResultConfirmCP.StatusCode);


                        // Both an OK status and a true result are needed. Otherwise nothing is
                        // saved and no error is raised.
                        if (restResultConfirmCP.IsOK() && restResultConfirmCP.Data)
                        {
                            LogManager.LogRemote("Saving new CLM certificate.");

                            var dir = ServiceLocator.Current.GetService<ILocationManager>();

                            try
                            {
                                // Every file and subdirectory in the remote certificates folder is
                                // removed before writing, so only the new file remains. If a
                                // delete fails partway, the folder can be left partly cleared when
                                // the exception is rethrown.
                                var path = dir.GetRemoteCertificatesLocation();
                                DirectoryInfo directory = new DirectoryInfo(path);
                                foreach (FileInfo file in directory.GetFiles())
                                    file.Delete();
                                foreach (DirectoryInfo subDirectory in directory.GetDirectories())
                                    Directory.Delete(subDirectory.FullName, true);

                                // The base name of the reported filename gets "_test.pfx"
                                // appended. For example, "abc.cer" becomes "abc_test.pfx".
                                var filename = Path.GetFileNameWithoutExtension(restResultCLMCPI.Data.NewCLMCertificateFilename) + "_test" + ".pfx";
                                // CreateNew throws if the file already exists, which the clearing
                                // above normally prevents. The stream is disposed when this try
                                // block ends.
                                using var fs = new FileStream(Path.Combine(path, filename), FileMode.CreateNew, FileAccess.ReadWrite);
                                // The base64 content is decoded and written unchanged as the
                                // file's bytes.
                                byte[] data = Convert.FromBase64String(restResultCLMCPI.Data.NewCLMCertificateContent);

                                fs.Write(data, 0, data.Length);

                            }
                            catch (Exception ex)
                            {
                                LogManager.LogRemote("Exception: Saving of new CLM certificate failed.");
                                LogManager.LogException(ex);
                                // A failure here skips the controller-certificate step and ends
                                // the renewal as failed below.
                                throw;
                            }
                        }


                    }
                }

                // This step runs whenever its flag is set, whether or not the earlier steps did
                // any work.
                if (lockControllerResult.Data.ControllerCertificateRenewed)
                {
                    LogManager.LogRemote("GetControllerCertifcateRenewalInformationAsync");
                    RestResult<ControllerCertificateRenewalInformation> restResultBCPI = await controllersService.GetControllerCertifcateRenewalInformationAsync();
                    LogManager.LogRemote("GetControllerCertifcateRenewalInformationAsync complete: " + restResultBCPI.StatusCode);

                    // A non-OK fetch skips the controller update and restart without reporting an
                    // error.
                    if (restResultBCPI.IsOK())
                    {

                        LogManager.LogRemote("ConfirmCLMCertifcateRenewalAsync");
                        RestResult<bool> restResultConfirmCP = await controllersService.ConfirmControllerCertifcateRenewalAsync();
                        LogManager.LogRemote("ConfirmControllerCertifcateRenewalAsync complete: " + restResultConfirmCP.StatusCode);


                        // The order matters. The stored controller record is updated before the
                        // restart, and the in-memory thumbprint only after the restart completes.
                        // If the restart throws, the saved record already holds the new values,
                        // the program context keeps the old thumbprint, and the catch reports
                        // failure.
                        if (restResultConfirmCP.IsOK() && restResultConfirmCP.Data)
                        {

                            LogManager.LogRemote("Updating Controller certificate info.");
                            // Both values come from the renewal information fetched at the start
                            // of this step, not from the confirmation result.
                            controller.ServerCertificateExpirationDate = restResultBCPI.Data.NewControllerCertificateExpiration;
                            controller.ServerCertificateThumbprint = restResultBCPI.Data.NewControllerCertificateThumbprint;

                            controllersService.UpdateController(controller);

                            // The restart call's result is not inspected.
                            await controllersService.RestartControllerAfterRenewalAsync();

                            ProgramContext.Current.Remote.ControllerCertificateThumbprint = restResultBCPI.Data.NewControllerCertificateThumbprint;
                        }


                    }
                }

                // Success is reported whenever no exception escaped, even if no flag was set or a
                // fetch or confirm call returned non-OK.
                MessageDialogManager.ShowInformation(LanguageManager["MsgCaption_NotifyRenewalResult_Success"]);
                MessageManager.Send(new ResumeConnectionStatusTimerRequestMessage());
                ServiceLocator.Current.GetService<INotificationsManager>().Start();
                // Closing the progress view comes after the dialog call, so the view stays open
                // until the dialog call returns.
                progressViewActions.CloseViewProgress(ViewProgressTaskIDs.RenewCertificates);

                return true;
            }
            catch (Exception)
            {
                // Only this fixed message is logged here. The certificate-saving step logs its own
                // exception details before rethrowing.
                LogManager.LogRemote("Exception: Renewal failed.");

                // This runs the same restore sequence as the success path, so monitoring and
                // notifications resume after a failure too.
                MessageDialogManager.ShowInformation(LanguageManager["MsgCaption_NotifyRenewalResult_Failure"]);
                MessageManager.Send(new ResumeConnectionStatusTimerRequestMessage());
                ServiceLocator.Current.GetService<INotificationsManager>().Start();

                // The progress view is closed on failure as well, so the caller never sees it left
                // open by this method.
                progressViewActions.CloseViewProgress(ViewProgressTaskIDs.RenewCertificates);

                return false;
            }
        }
    }
}
