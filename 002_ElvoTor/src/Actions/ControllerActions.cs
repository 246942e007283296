using ElvoTor.Actions.Base;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.Notifications.Interfaces;
using ElvoTor.Messages.Remote;
using ElvoTor.RemoteController;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.RestUtils;
using ElvoTor.Services;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Views.Remote;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Actions that drive the network controller over its REST client. Each call logs and swallows
    /// its own exceptions, then returns a neutral value (false, null, an empty list or
    /// NoUpdateAvailable) instead of throwing to the UI.
    /// </summary>
    public partial class ControllerActions : ActionsBase, Interfaces.IControllerActions
    {
        #region Properties

        private static CountdownEvent _countdown;

        private static List<string> _pendingItems;

        private IConfigurationService _ConfigurationService;

        /// <summary>
        /// Resolved lazily on first use, so the class can be built before the service locator has
        /// registered the configuration service.
        /// </summary>
        private IConfigurationService ConfigurationService
        {
            get {
                if (_ConfigurationService == null)
                {
                    _ConfigurationService = ServiceLocator.Current.GetService<IConfigurationService>();
                }
                return _ConfigurationService;
            }
        }

        #endregion

        #region Dialog Methods

        public void ShowCard()
        {
            LogManager.LogTechnical("ControllerActions.ShowCard()");

            ViewManager.ShowViewDialog<ViewControllerCard>("View Controller Card");
        }

        public void ShowContextMenu()
        {
            LogManager.LogTechnical("ControllerActions.ShowContextMenu()");

            ViewManager.ShowViewDialog<ViewContextMenuController>("View Controller Context Menu");
        }

        #endregion

        #region Controller Status

        /// <summary>
        /// Reads controller status and copies it onto the current controller record, node alarms
        /// and unread notification counts. Returns null when the network is down or the request
        /// fails, and in that case no controller fields are changed except IsConnected.
        /// </summary>
        public async Task<ControllerStatus> GetControllerStatusAsync()
        {
            LogManager.LogTechnical("ControllerActions.GetControllerStatusAsync()");

            ControllerStatus controllerStatus = null;

            try
            {
                if (RestApplication.Current.IsConnectionAvailable)
                {
                    string controllerUrl = RestApplication.Current.ControllerUrl;
                    controllerStatus = await RestApplication.Current.Controllers.GetControllerStatusAsync(controllerUrl);
                    if (controllerStatus != null)
                    {
                        #region Upadte Controller information

                        var controller = ProgramContext.Current.System.CurrentSystem.GetCurrentController();

                        var locationManager = ServiceLocator.Current.GetService<ILocationManager>();

                        //Convert ScanPDsCommunicationStatus to ControllerScanning
                        switch (controllerStatus.ScanPDsCommunicationStatus)
                        {
                            case ControllerScanStatus.Enabled:
                            {
                                MessageManager.Send(default(ControllerScanningReceivedMessage));
                                break;
                            }
                            case ControllerScanStatus.Disabled:
                            {
                                controller.ControllerScanning = false;
                                break;
                            }
                            default:
                                break;
                        }

                        //Convert Emergency (string) To Enum
                        if (!String.IsNullOrEmpty(controller.GetEmergency()))
                        {
                            controller.SetEmergency((ControllerEmergency)Enum.Parse(typeof(ControllerEmergency), controllerStatus.Emergency));
                        }

                        //Convert RemoteCertificateConnectionStatus (string) To Enum
                        if (!String.IsNullOrEmpty(controller.GetRemoteCertificateConnectionStatus()))
                        {
                            controller.SetRemoteCertificateConnectionStatus((ControllerRemoteCertificateConnectionStatus)Enum.Parse(typeof(ControllerRemoteCertificateConnectionStatus), controllerStatus.RemoteCertificateConnectionStatus));
                        }

                        //If not has to renew certified, update certificate thumbprint and expiration date
                        if (!controllerStatus.HasToGetAppCertificateFromAPI && !String.IsNullOrEmpty(controllerStatus.ControllerCertificateThumbprint))
                        {
                            controller.ServerCertificateThumbprint = controllerStatus.ControllerCertificateThumbprint;
                            String[] validityCertificate = controllerStatus.ControllerCertificateValidityDate.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            controller.ServerCertificateExpirationDate = Convert.ToDateTime(System.Net.WebUtility.UrlDecode(validityCertificate[4]));
                        }

                        //If not has to get a new Controller File from API, the last one is correct, save size
                        if (!controllerStatus.HasToGetControllerFileFromAPI)
                        {
                            controller.ControllerFileSize = controllerStatus.ControllerFileSize;
                        }
                        if (!controllerStatus.HasToGetApcFileFromAPI)
                        {
                            controller.ApcFileSize = controllerStatus.ApcFileSize;
                        }

                        //Convert ProgrammingMode (string) To Enum
                        if (!String.IsNullOrEmpty(controller.GetProgMode()))
                        {
                            controller.SetProgMode((ControllerProgMode)Enum.Parse(typeof(ControllerProgMode), controllerStatus.ProgrammingMode));
                        }

                        controller.ControllerID = controllerStatus.ControllerId;
                        controller.ControllerVersion = CLIQEncode.Decrypt(controllerStatus.ControllerVersion);
                        controller.IPAddress = controllerStatus.IpAddress;
                        controller.Lockdown = controllerStatus.IsLockedDown;
                        controller.APTPackVersion = CLIQEncode.Decrypt(controllerStatus.ApcVersion);
                        // -1 marks an unknown access rate. Convert.ToInt32 throws on a non-numeric
                        // string, and that aborts the rest of the update.
                        if (!String.IsNullOrEmpty(controllerStatus.AccessPerhour))
                        {
                            controller.ProgrammingCount = Convert.ToInt32(controllerStatus.AccessPerhour);
                        }
                        else
                        {
                            controller.ProgrammingCount = -1;
                        }

                        var notificationsManager = ServiceLocator.Current.GetService<INotificationsManager>();

                        controller.IsConnected = true;
                        // Only notifications with no ReadDate count as unread.
                        controller.RemoteNotificationCount = notificationsManager.RemoteNotifications.Count(x => x.ReadDate == null);
                        controller.InfrastructureNotificationCount = notificationsManager.InfrastructureNotifications.Count(x => x.ReadDate == null);
                        controller.SystemNotificationCount = notificationsManager.SystemNotifications.Count(x => x.ReadDate == null);
                        controller.LastCommunication = DateTime.Now;
                        locationManager.UpdateController(controller);

                        #endregion

                        #region Update Node Alarms

                        ProgramContext.Current.System.CurrentSystem.ControllerIP = controllerStatus.IpAddress;

                        // Alarms are updated after the controller record, so the message below
                        // carries the controller that has just been saved.
                        locationManager.UpdateNodesAlarms(controllerStatus.C_NODE_ALARM_LIST);

                        MessageManager.Send(new NodeAlarmsReceivedMessage(ProgramContext.Current.System.CurrentSystem.GetCurrentController()));

                        #endregion
                    }
                    else
                    {
                        // A null status means the controller did not answer, so it is marked
                        // disconnected. A missing current controller is skipped quietly.
                        var controller = ProgramContext.Current.System.CurrentSystem.GetCurrentController();

                        if (controller != null)
                        {
                            var locationManager = ServiceLocator.Current.GetService<ILocationManager>();

                            controller.IsConnected = false;

                            locationManager.UpdateController(controller);
                        }
                    }
                }
                else
                {
                    LogManager.LogRemote("Network is not available");
                }
            }
            catch (Exception ex)
            {
                LogManager.LogRemoteError("ControllerActions.GetControllerStatus() " + ex.ToString());
            }

            return controllerStatus;
        }

        #endregion

        #region Wall PDs

        /// <summary>
        /// The cached list is cleared before the request. On failure, or when nothing new was
        /// added, the caller gets an empty list rather than stale data.
        /// </summary>
        public async Task<List<WallPDStatus>> GetWallPDsStatusAsync()
        {
            LogManager.LogTechnical("ControllerActions.GetWallPDsStatusAsync()");

            ProgramContext.Current.WallPDs.Clear();

            try
            {
                string controllerUrl = RestApplication.Current.ControllerUrl;
                var status = await RestApplication.Current.Controllers.GetWallPDsStatusAsync(controllerUrl);
                if (status != null)
                {
                    var locationManager = ServiceLocator.Current.GetService<ILocationManager>();

                    // The cache is only refilled when the location manager reports at least one
                    // added device. If the status lists only known devices, the result stays
                    // empty.
                    var addedPDs = locationManager.UpdateWallPDs(status.ToList());
                    if (addedPDs > 0)
                    {
                        ProgramContext.Current.WallPDs.AddRange(status);
                        // MergeWallPDs is applied to the list itself and the result is copied into
                        // a new list, which replaces the cached reference.
                        ProgramContext.Current.WallPDs = new List<WallPDStatus>(ProgramContext.Current.WallPDs.MergeWallPDs(ProgramContext.Current.WallPDs));
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.LogRemoteError("ControllerActions.GetWallPDsStatus() " + ex.ToString());
            }
            return ProgramContext.Current.WallPDs;
        }

        public async Task<bool> SetAvailableWallPDsAsync()
        {
            LogManager.LogTechnical("ControllerActions.SetAvailableWallPDsAsync()");

            try
            {
                var pds = ProgramContext.Current.System.CurrentSystem.NodePDs;
                string controllerUrl = RestApplication.Current.ControllerUrl;

                return await RestApplication.Current.Controllers.SetAvailableWallPDsAsync(controllerUrl, pds);
            }
            catch (Exception ex)
            {
                LogManager.LogRemoteError("ControllerActions.SetAvailableWallPDs() " + ex.ToString());
            }
            return false;
        }

        #endregion

        #region Lost Keys

        public async Task<bool> SendLostKeysAsync(List<ElectronicKey> lostElectronicKeys)
        {
            LogManager.LogTechnical("ControllerActions.SendLostKeysAsync()");

            try
            {
                return await RestApplication.Current.Controllers.SendLostKeysAsync(lostElectronicKeys);
            }
            catch (Exception ex)
            {
                LogManager.LogRemoteError("ControllerActions.SendLostKeysAsync() " + ex.ToString());
            }
            return false;
        }

        #endregion

        #region Jobs

        /// <summary>
        /// Pauses the connection-status timer for the whole send, so polling does not run at the
        /// same time. The finally block always resumes it, including after the early return.
        /// </summary>
        public async Task<bool> SendJobsToControllerAsync(ObservableCollection<Job> summarizedJobs, bool showMessage = true)
        {
            LogManager.LogTechnical("ControllerActions.SendJobsToControllerAsync()");

            var result = false;

            try
            {
                MessageManager.Send(default(PauseConnectionStatusTimerRequestMessage));

                result = await RestApplication.Current.Controllers.SendJobsToControllerAsync(summarizedJobs);
                if (result)
                {
                    // Remote events are written in a background task only after the controller
                    // accepts the jobs. The collection is snapshotted with ToList because the
                    // caller may change it while the task runs.
                    new ActionTask(() =>
                    {
                        var eventDatasService = ServiceLocator.Current.GetService<IEventDatasService>();
                        foreach (var job in summarizedJobs.ToList())
                        {
                            if (!job.RemoteEvents.Any())
                            {
                                continue;
                            }

                            eventDatasService.CreateRemoteEvents(job.RemoteEvents);
                        }
                    });
                }
                else
                {
                    if (showMessage)
                    {
                        MessageManager.SendVisualNotification(LanguageManager["SendJobsToControllerFailed"]);
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                result = false;
                LogManager.LogRemoteError("ControllerActions.SendJobsToControllerAsync() " + ex.ToString());
            }
            finally
            {
                MessageManager.Send(default(ResumeConnectionStatusTimerRequestMessage));
            }
            return result;
        }

        /// <summary>
        /// Returns null when the controller call fails, not an empty list. Otherwise it returns
        /// only the ids that were also found and removed from the local job cache. This method does
        /// not catch exceptions.
        /// </summary>
        public async Task<List<int>> DeleteJobsFromControllerAsync(List<int> jobIds)
        {
            LogManager.LogTechnical("ControllerActions.DeleteJobsFromControllerAsync()");

            var responseResult = await RestApplication.Current.Controllers.DeleteJobsFromControllerAsync(jobIds);
            if (responseResult == null)
            {
                LogManager.LogRemoteError("ControllerActions.DeleteJobsFromControllerAsync() Error deleting job from Controller");
                return default(List<int>);
            }

            var deletedJobs = new List<int>();
            if (ProgramContext.Current.Controller.ControllerJobs != null)
            {
                foreach (var id in jobIds)
                {
                    // Ids that are missing locally are skipped, so the result can be shorter than
                    // jobIds even when the controller deleted them all.
                    var controllerJob = ProgramContext.Current.Controller.ControllerJobs.FirstOrDefault(x => x.LocalIdJob == id);
                    if (controllerJob == null)
                    {
                        continue;
                    }

                    var index = ProgramContext.Current.Controller.ControllerJobs.IndexOf(controllerJob);
                    ProgramContext.Current.Controller.ControllerJobs.RemoveAt(index);

                    deletedJobs.Add(id);
                }
            }

            return deletedJobs;
        }

        /// <summary>
        /// Replaces the local job cache with the jobs the controller returns. On an exception the
        /// cache is left untouched and the result may be null, taken from the failed call.
        /// </summary>
        public async Task<ObservableCollection<ControllerJob>> ReceiveJobsFromController(bool createNotification = false)
        {
            LogManager.LogTechnical("ControllerActions.ReceiveJobsFromController()");

            ObservableCollection<ControllerJob> status = new ObservableCollection<ControllerJob>();

            try
            {
                status = await RestApplication.Current.Controllers.ReceiveJobsFromControllerAsync();
                if (status != null)
                {
                    // Walks backwards so that RemoveAt does not shift the items still to be
                    // checked.
                    for (int i = status.Count - 1; i >= 0; i--)
                    {
                        LogManager.LogRemote($"ControllerActions.ReceiveJobsFromController() -> UpdatePDId: {status[i].UpdatePDId}");

                        // Keeps only UpdatePDId values from 248 to 254. For example, 10 and 255
                        // are dropped and 250 is kept. A non-numeric id throws, and the whole
                        // receive is lost to the catch.
                        if (Convert.ToInt32(status[i].UpdatePDId) < 248 || Convert.ToInt32(status[i].UpdatePDId) == 255)
                        {
                            status.RemoveAt(i);
                        }
                    }

                    ProgramContext.Current.Controller.ControllerJobs.Clear();
                    ProgramContext.Current.Controller.ControllerJobs.AddRange(status);

                    return status;
                }
            }
            catch (Exception ex)
            {
                LogManager.LogRemoteError("ControllerActions.ReceiveJobsFromController() " + ex.ToString());
            }

            return status;
        }

        #endregion

        #region Controller Lock

        public async Task<bool> LockController()
        {
            LogManager.LogTechnical("ControllerActions.LockController()");

            try
            {
                string controllerUrl = RestApplication.Current.ControllerUrl;

                var response = await RestApplication.Current.Controllers.LockControllerAsync(controllerUrl);
                if (response != null)
                {
                    int responseCode = response.Item2;
                    LockAction resultAction = response.Item1;

                    // Success needs both the Locked action and the locked response code. Any other
                    // pair counts as failure.
                    if (resultAction == LockAction.Locked && responseCode == SiRESTResponse.S_LOCKED_RESPONSE)
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.LogRemoteError("ControllerActions.LockController() " + ex.ToString());
            }

            return false;
        }

        #endregion

        #region Manage Controller

        public async Task<bool> ScanNetworkForController()
        {
            LogManager.LogTechnical("ControllerActions.ScanNetworkForController()");

            try
            {
                string controllerUrl = RestApplication.Current.ControllerUrl;

                return await RestApplication.Current.Controllers.ScanNetworkForControllerAsync(controllerUrl);

            }
            catch (Exception ex)
            {
                LogManager.LogRemoteError("ControllerActions.ScanNetworkForController() " + ex.ToString());
            }

            return false;
        }

        public async Task<bool> SyncController()
        {
            LogManager.LogTechnical("ControllerActions.SyncControllerASync()");

            try
            {
                string controllerUrl = RestApplication.Current.ControllerUrl;

                return await RestApplication.Current.Controllers.SyncControllerAsync(controllerUrl);

            }
            catch (Exception ex)
            {
                LogManager.LogRemoteError("ControllerActions.LockController() " + ex.ToString());
            }

            return false;
        }

        public async Task GetLastRemoteUpdate()
        {
            try
            {
                await RestApplication.Current.GetLastRemoteUpdateAsync();
            }
            catch (Exception ex)
            {
                LogManager.LogRemoteError("ControllerActions.GetLastRemoteUpdate()" + ex.ToString());
            }
        }

        #endregion

        #region Update

        /// <summary>
        /// Downloads both firmware files, checks their SHA-256 hashes and pushes them to the
        /// controller. A manual request skips the check on connection status, but new software must
        /// still be available.
        /// </summary>
        public async Task<ControllerSoftwareUpdateResult> UpdateControllerSoftwareIfNeeded(bool manualUpdate = false)
        {
            var result = ControllerSoftwareUpdateResult.NoUpdateAvailable;
            try
            {
                var status = ProgramContext.Current.Controller.RemoteConnectionStatus;
                var isNewSoftwareAvailable = ProgramContext.Current.IsNewTheControllerSoftwareAvailable;

                var isUpdateNeeded = (manualUpdate ||
                    status == ControllerRemoteConnectionStatus.Online ||
                    status == ControllerRemoteConnectionStatus.ReadyForUpdateExcludingApc);

                if (isNewSoftwareAvailable && isUpdateNeeded)
                {
                    LogManager.LogRemote("New Controller Software need update");

                    var cloudHostname = ServiceLocator.Current.GetService<IConfigurationService>().GetCloudHostname();

                    string firmwareUrl = cloudHostname +
                            ApiRoutes.FIRMWARE +
                            ApiRoutes.DOWNLOAD;

                    string controllerFilePath = Path.Combine(ServiceLocator.Current.GetService<ILocationManager>().GetControllerDownloadUpdateFileLocation(),
                        Constants.ControllerUpdateConstants.CONTROLLER_FILE);
                    string apcFilePath = Path.Combine(ServiceLocator.Current.GetService<ILocationManager>().GetControllerDownloadUpdateFileLocation(),
                        Constants.ControllerUpdateConstants.APC_FILE);

                    string controllerUrl = RestApplication.Current.ControllerUrl;

                    try
                    {
                        //Delete old files
                        System.IO.File.Delete(controllerFilePath);
                        System.IO.File.Delete(apcFilePath);

                        //Download Controller File
                        await RestApplication.Current.Files.DownloadFirmwareFile(firmwareUrl, ProgramContext.Current.ControllerFirmwareInformation.ControllerFilename, controllerFilePath);

                        //Download APC File
                        await RestApplication.Current.Files.DownloadFirmwareFile(firmwareUrl, ProgramContext.Current.ControllerFirmwareInformation.ApcFilename, apcFilePath);

                        //Validate files
                        var controllerHash = LocksmithUtils.CalculateFileSHA256Hash(controllerFilePath);
                        // A hash mismatch deletes only the failing file and stops before anything
                        // is sent to the controller.
                        if (controllerHash != ProgramContext.Current.ControllerFirmwareInformation.ControllerFileHash)
                        {
                            System.IO.File.Delete(controllerFilePath);
                            LogManager.LogRemoteError($"Controller File hash doesn't match current: {controllerHash} remote: {ProgramContext.Current.ControllerFirmwareInformation.ControllerFileHash}");
                            return result = ControllerSoftwareUpdateResult.ErrorCheckingUpdate;
                        }

                        var apcHash = LocksmithUtils.CalculateFileSHA256Hash(apcFilePath);
                        if (apcHash != ProgramContext.Current.ControllerFirmwareInformation.ApcFileHash)
                        {
                            System.IO.File.Delete(apcFilePath);
                            LogManager.LogRemoteError($"APC File hash doesn't match current: {apcHash} remote: {ProgramContext.Current.ControllerFirmwareInformation.ApcFileHash}");
                            return result = ControllerSoftwareUpdateResult.ErrorCheckingUpdate;
                        }

                        result = await RestApplication.Current.Controllers.SendFirmwareToController(controllerUrl, status);
                        switch(result)
                        {
                            case ControllerSoftwareUpdateResult.NoUpdateAvailable:
                                LogManager.LogRemote("Controller does not required a Software Update");
                                RestApplication.Current.UpdateControllerWithLastCheck();
                                break;
                            case ControllerSoftwareUpdateResult.UpdateStartSuccesfully:
                                LogManager.LogRemote("Controller Software Update success");
                                MessageManager.SendVisualNotification(Localization.Languages.Current["ControllerSoftwareUpdateSlightlyDelayed"], EventLevel.Info);
                                RestApplication.Current.UpdateControllerWithLastCheck();
                                break;
                            default:
                                LogManager.LogRemoteError($"Controller Software Update failed with result: {result}");
                                MessageManager.SendVisualNotification(Localization.Languages.Current["ControllerSoftwareUpdateFailed"], EventLevel.Warning);
                                break;
                        }

                    }
                    catch (Exception ex)
                    {
                        // Detects an HTTP 423 (Locked) reply by searching the exception text. That
                        // reply is treated as an update already running and is shown as a delay,
                        // not as an error.
                        var indexIsAlreadyUpdateInProgress = ex.Message.Contains("423");
                        if (indexIsAlreadyUpdateInProgress)
                        {
                            MessageManager.SendVisualNotification(Localization.Languages.Current["ControllerSoftwareUpdateSlightlyDelayed"], EventLevel.Info);
                            LogManager.LogRemoteError("ControllerActions.SendFirmwareToController() -> Controller firmware update is already in progress");
                        }
                        else
                        {
                            LogManager.LogRemoteError(ex.ToString());
                        }
                    }
                    // Reached after the switch as well as after the catch, so even a successful
                    // start or a NoUpdateAvailable reply is returned as ErrorCheckingUpdate. Only
                    // the hash failures return earlier.
                    return result = ControllerSoftwareUpdateResult.ErrorCheckingUpdate;
                }
            }
            catch (Exception ex)
            {
                LogManager.LogRemoteError($"ControllerActions.UpdateControllerIfNeeded () {ex.ToString()}");
            }

            return result;
        }

        #endregion

        #region Pad Software

        /// <summary>
        /// Any answer other than true, including null, is reported as NoUpdateAvailable. Exceptions
        /// are not caught here.
        /// </summary>
        public async Task<ControllerSoftwareUpdateResult> UpdateControllerAptPackIfNeeded()
        {
            ControllerSoftwareUpdateResult result = ControllerSoftwareUpdateResult.NoUpdateAvailable;

            string controllerUrl = RestApplication.Current.ControllerUrl;

            var response = await RestApplication.Current.Controllers.SendAPCToController(controllerUrl);
            if (response == true)
            {
                result = ControllerSoftwareUpdateResult.UpdateStartSuccesfully;
            }

            return result;
        }

        #endregion

        #region Electronic Keys

        public async Task<bool> SetElectronicKeysForRevalidationAsync(bool resetKeys = false)
        {
            try
            {
                LogManager.LogRemote("ControllerActions.SetElectronicKeysForRevalidationAsync()");

                var electronicKeys = ServiceLocator.Current.GetService<ILocationManager>().GetElectronicKeysForRevalidation();
                // Having no keys to revalidate counts as success, so callers do not report a
                // failure when there is nothing to do.
                if (electronicKeys is null || electronicKeys.Count == 0)
                {
                    return await Task.FromResult(true);
                }

                var plainKeys = new List<string>();
                foreach (var key in electronicKeys)
                {
                    // Only the KeyCore value of each key is sent.
                    plainKeys.Add(key.Key.KeyCore);
                }

                return await RestApplication.Current.Controllers.SetElectronicKeysForRevalidationAsync(plainKeys, resetKeys);
            }
            catch (Exception ex)
            {
                LogManager.LogRemoteError($"ControllerActions.SetElectronicKeysForRevalidationAsync() {ex.ToString()}");
            }

            return false;
        }
        
        /// <summary>
        /// Sets the revalidation flag on the key's first auxiliary memory and saves it. When
        /// sendJob is true, the job goes out at once. A missing key or memory returns false without
        /// showing a message. Only an exception leads to the failure notification below.
        /// </summary>
        public async Task<bool> SetElectronicKeyRevalidationInfoAsync(int idElectronicKey, bool sendJob, bool showMessage = true)
        {
            LogManager.LogTechnical("ControllerActions.SetElectronicKeyRevalidationInfoAsync()");

            Job revalidationKeyJob = null;
            try
            {
                var electronicKey = ServiceLocator.Current.GetService<ILocationManager>().GetElectronicKey(idElectronicKey);
                if (electronicKey is null)
                {
                    return false;
                }

                var electronicKeyAuxiliaryMemory = electronicKey.ElectronicKeyAuxiliaryMemories.FirstOrDefault();
                if (electronicKeyAuxiliaryMemory is null)
                {
                    return false;
                }

                // The flag is saved before the job is built, so a failed send still leaves it set
                // in the database.
                electronicKeyAuxiliaryMemory.RevalidateKey = true;
                dbContext.SaveChanges();


                if (sendJob)
                {
                    revalidationKeyJob = JobManager.UpdateJob(electronicKey);
                    // The showMessage value is passed on, so a send failure shows no more than one
                    // notification from SendJobsToControllerAsync.
                    return await SendJobsToControllerAsync(new ObservableCollection<Job>() { revalidationKeyJob }, showMessage);
                }
                else
                {
                    return true;
                }

            }
            catch(Exception ex)
            {
                LogManager.LogRemoteError("ControllerActions.SetElectronicKeyRevalidationInfoAsync() " + ex.ToString());
            }

            if (showMessage)
            {
                MessageManager.SendVisualNotification(LanguageManager["SendJobsToControllerFailed"]);
            }
            return false;
        }

        /// <summary>
        /// Unlike the revalidation method, this one always sends the job and always allows the
        /// failure notification.
        /// </summary>
        public async Task<bool> ActivateAutomaticAuditTrailForKey(int idElectronicKey)
        {
            LogManager.LogTechnical("ControllerActions.ActivateAutomaticAuditTrailForKey()");

            try
            {
                var electronicKey = ServiceLocator.Current.GetService<ILocationManager>().GetElectronicKey(idElectronicKey);
                if (electronicKey is null)
                {
                    return false;
                }

                var electronicKeyAuxiliaryMemory = electronicKey.ElectronicKeyAuxiliaryMemories.FirstOrDefault();
                if (electronicKeyAuxiliaryMemory is null)
                {
                    return false;
                }

                electronicKeyAuxiliaryMemory.ActivateAutomaticAuditTrail = true;
                dbContext.SaveChanges();

                var jobProgramming = JobManager.UpdateJob(electronicKey);
                return await SendJobsToControllerAsync(new ObservableCollection<Job>() { jobProgramming });
            }
            catch (Exception ex)
            {
                LogManager.LogRemoteError("ControllerActions.ActivateAutomaticAuditTrailForKey() " + ex.ToString());
            }
            return false;
        }
        #endregion

        #region Wall PDs Parameters

        public async Task<bool> UpdateWallPDsParameters(int revalidationMinutes, bool showMessage = true)
        {
            LogManager.LogTechnical("ControllerActions.UpdateWallPDsParameters()");

            try
            {
                // An unchanged value counts as success and makes no controller call.
                if (revalidationMinutes == ProgramContext.Current.Controller.RevalidationMinutes)
                {
                    return true;
                }

                return await RestApplication.Current.Controllers.SetWallPDsParameters(revalidationMinutes);
            }
            catch (Exception ex)
            {
                LogManager.LogRemoteError("ControllerActions.UpdateWallPDsParameters() " + ex.ToString());
            }

            if (showMessage)
            {
                MessageManager.SendVisualNotification(LanguageManager["SendJobsToControllerFailed"]);
            }
            return false;
        }
        #endregion

        #region Revalidation 

        /// <summary>
        /// This is async void, so the caller cannot await it. Any exception from the awaited calls
        /// is not caught here and goes to the synchronization context.
        /// </summary>
        public async void ReceiveRevalidatedKeys()
        {
            var controller = ProgramContext.Current.System.CurrentSystem.GetCurrentController();
            var revalidatedKeysInformation = await RestApplication.Current.Controllers.ReceiveRevalidatedKeysAsync();
            if (revalidatedKeysInformation is null || revalidatedKeysInformation.RevalidatedKeys.Count == 0)
            {
                LogManager.LogManageUsers("Automatic Revalidation -> There are not keys to process");
                return;
            }

            var locationManager = ServiceLocator.Current.GetService<ILocationManager>();
            // The audit trail is updated locally before the transaction is confirmed. If the
            // confirmation fails, the local update stays in place and the controller keeps its
            // history.
            locationManager.UpdateElectronicKeysAuditTrail(revalidatedKeysInformation.RevalidatedKeys);
            var result = await ConfirmRevalidatedKeysAsync(revalidatedKeysInformation.TransactionId);
            if (!result)
            {
                LogManager.LogRemote("Automatic Revalidation -> Confirmation done successfully, but App was unable to confirm to controller to clean history");
                return;
            }

            LogManager.LogManageUsers("Automatic Revalidation -> Confirmation done successfully");
        }

        public async Task<RevalidatedKeysInformation> GetRevalidatedKeysReportAsync()
        {
            LogManager.LogTechnical("ControllerActions.GetRevalidatedKeysReportAsync()");

            return await RestApplication.Current.Controllers.ReceiveRevalidatedKeysAsync();
        }

        public async Task<bool> ConfirmRevalidatedKeysAsync(string transactionID)
        {
            LogManager.LogTechnical("ControllerActions.ConfirmRevalidatedKeysAsync()");

            return await RestApplication.Current.Controllers.ConfirmRevalidatedKeysAsync(transactionID);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Deletes the custom client certificate file and clears the stored thumbprint, expiration
        /// and custom IP, so the controller falls back to the generic certificate. Any exception
        /// returns false, and some of these steps may already have run.
        /// </summary>
        public bool SwitchToGenericCertificate(DataModel.Controller controller)
        {
            try
            {
                LogManager.LogRemote($"ControllerActions.SwitchToGenericCertificate()");

                var locationManager = ServiceLocator.Current.GetService<ILocationManager>();

                var certificatesPath = locationManager.GetRemoteCertificatesLocation();

                // The file name is built from the configuration code cast to a byte and the system
                // number, for example "iris_APIClient_3_12.pfx" for a code of 3 and system 12.
                string fileName = "iris_APIClient_" + 
                    ((byte)ConfigurationService.GetConfigurationAACode().Value).ToString() + 
                    "_" + ProgramContext.Current.System.CurrentSystem.SystemNumber + 
                    ".pfx";

                var filePath = Path.Combine(certificatesPath, fileName);

                LogManager.LogRemote($"ControllerActions.() Deleting CustomApiClient from machine: {filePath}");
                File.Delete(filePath);

                controller.ServerCertificateThumbprint = "";
                controller.ServerCertificateExpirationDate = DateTime.MinValue;
                controller.UseCustomIP = false;
                controller.IPAddress = "";

                ServiceLocator.Current.GetService<IControllersService>().UpdateController(controller);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// async void. A null result means the request failed. Cancelling the save dialog discards
        /// the downloaded bytes.
        /// </summary>
        public async void GetControllerLogs()
        {
            var result = await RestApplication.Current.Controllers.GetControllerLogsAsync();

            if (result == null)
            {
                MessageManager.SendVisualNotification(LanguageManager["ControllerLogsFailed"], EventLevel.Warning);
                return;
            }

            SaveFileDialog sfd = new SaveFileDialog()
            {
                Filter = $"ZIP file | *.zip",
                FileName = $"controller_log_{DateTime.Now.ToString("dd-MM-yyyy_HH-mm-ss")}.zip"
            };

            if (sfd.ShowDialog() != true)
            {
                return;
            }

            File.WriteAllBytes(sfd.FileName, result);
        }

        /// <summary>
        /// Asks for confirmation before the controller call. A null result is reported as a failed
        /// reset.
        /// </summary>
        public async void ResetController()
        {
            var result = MessageBox.Show(LanguageManager["ResetControllerQuestion"], LanguageManager["Warning"], System.Windows.MessageBoxButton.OKCancel, MessageBoxImage.Warning);
            if (result != System.Windows.MessageBoxResult.OK)
            {
                return;
            }

            var resetResult = await RestApplication.Current.Controllers.ResetController();
            if (resetResult == null)
            {
                MessageManager.SendVisualNotification(LanguageManager["ResetControllerFailed"], EventLevel.Warning);
                return;
            }

            MessageManager.SendVisualNotification(LanguageManager["ResetControllerSucceeded"], EventLevel.Info);
        }

        #endregion

        #region Send To Controller

        /// <summary>
        /// Two keys match when all three CLIQ identifier fields are equal. Jobs without a key are
        /// skipped.
        /// </summary>
        private bool IsJobForKey(ElectronicKey electronicKey, List<Job> summarizedJobs)
        {
            int count = summarizedJobs.Count;
            for (int i = 0; i < count; i++)
            {
                if (summarizedJobs[i].ElectronicKey == null)
                {
                    continue;
                }

                if (summarizedJobs[i].ElectronicKey.CLIQFCode == electronicKey.CLIQFCode &&
                    summarizedJobs[i].ElectronicKey.CLIQGroup == electronicKey.CLIQGroup &&
                    summarizedJobs[i].ElectronicKey.CLIQUID == electronicKey.CLIQUID)
                {
                    return true;
                }
            }

            return false;
        }

        #region Measurement

        /// <summary>
        /// Pauses status polling and notifications while the progress view runs, then takes a
        /// backup and restarts them. The threads in the callback share cancelLaunched,
        /// deviceConfirmationEnd and count as plain locals, with no locking.
        /// </summary>
        private void MeasureDevicesProcessTime(RestResult<ControllerStatus> status, DataModel.Controller controller)
        {
            MessageManager.Send(new PauseConnectionStatusTimerRequestMessage());
            ServiceLocator.Current.GetService<INotificationsManager>().Stop();

            var progressViewActions = ServiceLocator.Current.GetService<Interfaces.IProgressViewActions>();

            LogManager.LogRemote("ControllerActions.MeasureDevicesProcessTime()");
            progressViewActions.ShowProgressView(ViewProgressTaskIDs.RenewCertificates, LanguageManager["RenewCertificatesTitle"], false, LanguageManager["RenewCertificatesMessage"], () =>
            {
                using (var process = CLIQProcesses.MeasureDevicesProcessTime.StartProcess())
                {
                    bool cancelLaunched = false;
                    int progressValue = 0;
                    int count = 0;

                    #region Progress Bar

                    bool deviceConfirmationEnd = false;
                    string deviceCheckDone = LanguageManager["DeviceCheckDone"];
                    var progressBarThread = new Thread(() =>
                    {
                        // The && binds tighter than ||, so the loop also keeps going while a
                        // cancel is under way and fewer than 3 polls in a row have returned null.
                        while (!deviceConfirmationEnd && (controller.SoftwareUpdateProgress == null || Convert.ToInt32(controller.SoftwareUpdateProgress) < 100) || (cancelLaunched && count < 3))
                        {
                            var result = RestApplication.Current.Controllers.GetControllerStatus(controller.IPAddress);

                            if (result is null)
                            {
                                // A null poll goes back to the loop at once, without the 1.5 s
                                // sleep, and count goes up. Any reply resets count to 0.
                                ++count;
                                continue;
                            }
                            if (result.SoftwareUpdateProgress != controller.SoftwareUpdateProgress)
                            {
                                // Progress is never allowed to go down. A lower value from the
                                // controller is ignored.
                                if (Convert.ToInt32(result.SoftwareUpdateProgress) >= progressValue)
                                {
                                    progressValue = Convert.ToInt32(result.SoftwareUpdateProgress);
                                    if (progressValue >= 100)
                                    {
                                        if (process.ViewIsClosed)
                                        {
                                            return;
                                        }

                                        MessageManager.Send(new UpdatePercentProgressViewMessage(
                                            ViewProgressTaskIDs.UpdateAppBundle, deviceCheckDone, process.ViewIsClosed));
                                        // Once 100% is reached, the "done" text is sent again on
                                        // each pass until the loop condition ends it.
                                        continue;
                                    }

                                    if (process.ViewIsClosed)
                                    {
                                        return;
                                    }
                                    MessageManager.Send(new UpdatePercentProgressViewMessage(
                                        ViewProgressTaskIDs.UpdateAppBundle, progressValue.ToString() + "%", process.ViewIsClosed));
                                }
                            }
                            count = 0;
                            Thread.Sleep(1500);
                        }
                    });
                    progressBarThread.Start();

                    #endregion

                    using (new ActionTask(() =>
                    {
                        long cycles = 0;

                        while (process.Launched && !deviceConfirmationEnd)
                        {
                            // Stops after 1000 polls. With the 1 s sleep, that is roughly 17
                            // minutes before the wait ends on its own.
                            if (cycles >= 1000)
                            {
                                deviceConfirmationEnd = true;
                                LogManager.LogRemote("ControllerActions.MeasureDevicesProcessTime() GetControllerStatus failed 1000 times");
                                break;
                            }
                            StatusCancelUpdate response = RestApplication.Current.Controllers.CancelUpdateConfirmation(controller.IPAddress);
                            process.CheckCancel();
                            switch (response)
                            {
                                //Backend could not confirm the cancel status
                                case StatusCancelUpdate.StatusCanceledUpdateChecking:
                                    cancelLaunched = true;
                                    LogManager.LogRemote("ControllerActions.MeasureDevicesProcessTime() OnCanceled() CancelUpdateConfirmation, Update cancelled by check error");
                                    //Backend confirmed the cancel status
                                    //App clear all the connectors and exit the view
                                    RestApplication.Current.ClearConnectors();
                                    deviceConfirmationEnd = true;
                                    break;
                                case StatusCancelUpdate.StatusReady:
                                case StatusCancelUpdate.StatusError:
                                    cancelLaunched = true;
                                    deviceConfirmationEnd = true;
                                    break;
                            }
                            Thread.Sleep(1000);
                            ++cycles;
                        }
                    }));

                    using (new ActionTask(() =>
                    {
                        while (process.Launched && !deviceConfirmationEnd)
                        {
                            DeviceLivenessConfirm responseConfirm = RestApplication.Current.Controllers.ConfirmScanDevices(controller.IPAddress);
                            process.CheckCancel();
                            switch (responseConfirm)
                            {
                                case DeviceLivenessConfirm.ControllerIsUpdating:
                                    //Update is already running, continue with this state
                                    break;
                                case DeviceLivenessConfirm.UpdateObsolete:
                                    RestApplication.Current.Controllers.GetControllerStatus(controller.IPAddress);
                                    MessageManager.Send(new UpdateProgressViewMessage(
                                    ViewProgressTaskIDs.UpdateAppBundle, LanguageManager["MinVersionPackage"], process.ViewIsClosed));
                                    // The cancel request is posted in the background, so the loop
                                    // below can start polling for confirmation straight away.
                                    BackgroundTasksExecutor.PostBackgroundTask(() => {
                                        RestApplication.Current.Controllers.CancelUpdate(controller.IPAddress);
                                    });
                                    // This inner loop has no cycle limit. It only ends when a
                                    // cancel status sets deviceConfirmationEnd, or when
                                    // CheckCancel throws.
                                    while (!deviceConfirmationEnd)
                                    {
                                        var response = RestApplication.Current.Controllers.CancelUpdateConfirmation(controller.IPAddress);
                                        process.CheckCancel();
                                        switch (response)
                                        {
                                            //Backend could not confirm the cancel status
                                            case StatusCancelUpdate.StatusCanceledUpdateChecking:
                                                cancelLaunched = true;
                                                LogManager.LogRemote("ControllerActions.MeasureDevicesProcessTime() OnUpdateObsolete() CancelUpdateConfirmation, Update cancelled by check error");
                                                //Backend confirmed the cancel status
                                                //App clear all the connectors and exit the view
                                                RestApplication.Current.ClearConnectors();
                                                deviceConfirmationEnd = true;
                                                break;
                                            case StatusCancelUpdate.StatusReady:
                                            case StatusCancelUpdate.StatusError:
                                                cancelLaunched = true;
                                                deviceConfirmationEnd = true;
                                                MessageManager.Send(new CloseProgressViewMessage(process.ViewIsClosed, ViewProgressTaskIDs.UpdateAppBundle));
                                                break;
                                        }
                                        Thread.Sleep(1000);
                                    }
                                    
                                    break;
                                case DeviceLivenessConfirm.ControllerHasUpdated:
                                    deviceConfirmationEnd = true;
                                    break;
                            }
                            Thread.Sleep(1000);
                        }
                    }));
                }
            }, true);

            ServiceLocator.Current.GetService<Interfaces.IBackupActions>().DoSystemBackup(true);
            MessageManager.Send(new ResumeConnectionStatusTimerRequestMessage());
            ServiceLocator.Current.GetService<INotificationsManager>().Start();
        }

        #endregion
        #endregion
    }
}
