/*
 * Locks the current system's controller and takes over the certificate the controller returns. The
 * controller service is asked to lock the controller. If the answer is OK, the local
 * remote-certificate folder is emptied, the returned certificate is written as a temporary file,
 * and the CA is installed in the root store. After that the lock is confirmed, the controller is
 * restarted, the file gets its final name, and the controller record is updated. A system backup
 * follows. Every handled outcome ends by closing the LockController progress view.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace ElvoTor.Actions
{
    public partial class ControllerActions : ActionsBase, IControllerActions
    {
        public async Task<RemoteController.DataModel.LockControllerResult> LockController(byte inactivityTimeout, string additionalCommands)
        {
            var progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();

            var controllersService = ServiceLocator.Current.GetService<IControllersService>();

            // The controller record is fetched up front so it can take the new thumbprint and
            // expiry once the lock is confirmed.
            var controller = controllersService.GetControllerBySystem(Context.ProgramContext.Current.System.CurrentSystem.ID);

            LogManager.LogRemote("Lock controller start...");

            var restActionResponse = await controllersService.LockControllerAsync(inactivityTimeout, additionalCommands);

            LogManager.LogRemote("RestActionResponse " + restActionResponse.StatusCode);

            // The try block starts only after an OK answer, so an exception thrown by
            // LockControllerAsync itself propagates to the caller.
            if (restActionResponse.IsOK())
            {
                LogManager.LogRemote("RestActionResponse ok!");

                var locationManager = ServiceLocator.Current.GetService<ILocationManager>();

                try
                {
                    var clmCertificatesLocation = locationManager.GetRemoteCertificatesLocation();

                    var directory = new DirectoryInfo(clmCertificatesLocation);

                    // Every file and subfolder in the certificate folder is removed first. As a
                    // result, FileMode.CreateNew below finds no existing file, and only the new
                    // certificate remains.
                    foreach (var file in directory.GetFiles())
                    {
                        file.Delete();
                    }

                    foreach (var subDirectory in directory.GetDirectories())
                    {
                        Directory.Delete(subDirectory.FullName, true);
                    }

                    // Only the base name of the returned filename is kept. For example, a returned
                    // name of ctrl.crt becomes ctrl.cer_tmp here and ctrl.cer after the rename
                    // further down.
                    var clmCertificateFilename = Path.GetFileNameWithoutExtension(restActionResponse.Data.CLMCertificateFilename) + ".cer_tmp";

                    var clmCertificateFile = Path.Combine(clmCertificatesLocation, clmCertificateFilename);

                    using (var fileStream = new FileStream(clmCertificateFile, FileMode.CreateNew, FileAccess.ReadWrite))
                    {
                        var certificateContent = Convert.FromBase64String(restActionResponse.Data.CertificateContent);

                        fileStream.Write(certificateContent, 0, certificateContent.Length);
                    }

                    // A failed CA install and a non-OK confirmation both throw. Both reach the
                    // catch block, which shows the error dialog, closes the progress view and
                    // returns null.
                    if (!Utils.Certificates.CertificateUtils.InstallCAInRootStore(restActionResponse.Data.CAContent))
                    {
                        throw new Exception();
                    }

                    LogManager.LogRemote("ready to backup...");

                    var ready = await controllersService.LockControllerConfirmedAsync(inactivityTimeout, additionalCommands);

                    LogManager.LogRemote("ready RestActionResponse " + restActionResponse.StatusCode);

                    if (ready.IsOK())
                    {
                        LogManager.LogRemote("ready RestActionResponse ok!");

                        // The temporary file is renamed only after the confirmation succeeded and
                        // the restart call returned. After any earlier failure, the file keeps its
                        // .cer_tmp name.
                        await controllersService.RestartControllerAsync();

                        File.Move(clmCertificateFile, Path.ChangeExtension(clmCertificateFile, "cer"));

                        LogManager.LogRemote("renewing certificate...");

                        var clmCertificate = new System.Security.Cryptography.X509Certificates.X509Certificate2(Convert.FromBase64String(restActionResponse.Data.CertificateContent), "");

                        controller.ServerCertificateThumbprint = restActionResponse.Data.ControllerCertificateThumbprint;

                        // The stored expiry is parsed from the certificate's own expiration
                        // string, while the thumbprint comes from the response.
                        controller.ServerCertificateExpirationDate = DateTime.Parse(clmCertificate.GetExpirationDateString());

                        controllersService.UpdateController(controller);

                        Context.ProgramContext.Current.Remote.ControllerCertificateThumbprint = restActionResponse.Data.ControllerCertificateThumbprint;
                    }
                    else
                    {
                        throw new Exception();
                    }

                    // The backup runs only on the success path, after both the controller record
                    // and the program context hold the new thumbprint.
                    ServiceLocator.Current.GetService<IBackupActions>().DoSystemBackup(true);

                    LogManager.LogRemote("backup done...");

                    MessageDialogManager.ShowInformation(LanguageManager["CONTROLLER_LOCK_SUCESS"]);

                    progressViewActions.CloseViewProgress(UIModel.ViewProgressTasks.ViewProgressTaskIDs.LockController);

                    // The returned data comes from the first lock response; the confirmation
                    // response is used only for its status.
                    return restActionResponse.Data;
                }
                catch (Exception ex)
                {
                    LogManager.LogException(ex);

                    MessageDialogManager.ShowInformation(LanguageManager["LOCK_CONTROLLER_ERROR"]);

                    progressViewActions.CloseViewProgress(UIModel.ViewProgressTasks.ViewProgressTaskIDs.LockController);

                    return null;
                }
            }
            else
            {
                MessageDialogManager.ShowInformation(LanguageManager["LOCK_CONTROLLER_ERROR"]);

                progressViewActions.CloseViewProgress(UIModel.ViewProgressTasks.ViewProgressTaskIDs.LockController);

                return null;
            }
        }
    }
}
