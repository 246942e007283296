/*
 * Bridges the desktop program and its remote controller, passing data through services fetched
 * from the service locator and using the current system's number and the configured AA code as
 * shared identity. Each remote operation logs its call, turns local records into controller
 * payloads, awaits the controllers service and reports success as a bool. Exceptions are caught
 * inside every method and logged, so callers get false, an empty collection or nothing instead of
 * an exception. Received jobs can also be stored as notifications, and the generic-certificate
 * switch deletes a local client certificate and resets the saved controller connection.
 */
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
    public partial class ControllerActions : ActionsBase, Interfaces.IControllerActions
    {
        #region Properties

        /// <summary>
        /// Static, so this countdown is shared by every ControllerActions instance rather than
        /// owned by one.
        /// </summary>
        private static CountdownEvent _countdown;

        /// <summary>
        /// Static as well, so one list is shared across all instances.
        /// </summary>
        private static List<string> _pendingItems;

        private IConfigurationService _ConfigurationService;

        /// <summary>
        /// Resolved from the service locator on the first read and cached in the field afterwards;
        /// a null lookup result is not cached, so it is looked up again on the next read.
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

        #region Wall PDs

        public async Task<bool> SetAvailableWallPDsAsync()
        {
            LogManager.LogTechnical("ControllerActions.SetAvailableWallPDsAsync()");

            try
            {
                // One entry per active remote PD of the current system; an empty list is still
                // sent to the controller.
                var pds = new List<AvailableWallPD>();
                foreach (RemotePD remotePD in ServiceLocator.Current.GetService<IRemotePDsService>().GetActiveRemotePDsBySystem(ProgramContext.Current.System.CurrentSystem.ID))
                {
                    // The AA code is read from configuration on every pass, so an exception
                    // reading it (for example from Value) ends the loop and the method returns
                    // false.
                    pds.Add(new AvailableWallPD(ConfigurationService.GetConfigurationAACode().Value, ProgramContext.Current.System.CurrentSystem.SystemNumber,
                        ConvertRemoteDeviceTypeToCLIQAPIFCode(remotePD.Type), remotePD.CLIQGroup, remotePD.CLIQUID));
                }

                // Counts as success only when the REST result reports OK; the payload returned by
                // the service is not used.
                return (await ServiceLocator.Current.GetService<IControllersService>().SetAvailableWallPDsAsync(pds)).IsOK();
            }
            catch (Exception ex)
            {
                LogManager.LogRemoteError("ControllerActions.SetAvailableWallPDs() " + ex.ToString());
            }
            return false;
        }

        #endregion

        #region Lost Keys

        /// <summary>
        /// A null list throws inside the try and is reported as false, like any other failure.
        /// </summary>
        public async Task<bool> SendLostKeysAsync(List<ElectronicKey> lostElectronicKeys)
        {
            LogManager.LogTechnical("ControllerActions.SendLostKeysAsync()");

            try
            {
                var keys = new List<KRLKey>();
                foreach (ElectronicKey lostElectronicKey in lostElectronicKeys)
                {
                    // The F code is narrowed to a byte, so only its low eight bits are sent in the
                    // default unchecked context; for example 300 would be sent as 44.
                    keys.Add(new KRLKey() { FCode = (byte)lostElectronicKey.CLIQFCode, GR = lostElectronicKey.CLIQGroup, UID = lostElectronicKey.CLIQUID });
                }

                return (await ServiceLocator.Current.GetService<IControllersService>().SendLostKeysAsync(null, null, keys)).IsOK();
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
        /// Returns the jobs the controller has executed and clears them there; with
        /// createNotification each one is also stored as a received-task notification.
        /// </summary>
        public async Task<ObservableCollection<ControllerJob>> ReceiveJobsFromController(bool createNotification = false)
        {
            LogManager.LogTechnical("ControllerActions.ReceiveJobsFromController()");

            // Stays empty when the call fails or the reply has no data or jobs, so callers always
            // get a collection, never null.
            ObservableCollection<ControllerJob> status = new ObservableCollection<ControllerJob>();

            try
            {
                IControllersService controllersService = ServiceLocator.Current.GetService<IControllersService>();
                RestResult<ExecutedJobsInformation> result = await controllersService.GetExecutedJobsFromController();
                if (result.IsOK() && result.Data != null && result.Data.Jobs != null)
                {
                    status = new ObservableCollection<ControllerJob>(result.Data.Jobs);
                    if (createNotification)
                    {
                        int idSystem = ProgramContext.Current.System.CurrentSystem.ID;
                        foreach (ControllerJob job in status)
                        {
                            // A job whose group and UID match no local key is still recorded, with
                            // IDKey 0.
                            ElectronicKey key = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeyByCLIQOIdentity(idSystem, job.GR, job.UID);
                            ServiceLocator.Current.GetService<IControllerTaskReceivedNotificationsService>().CreateControllerTaskReceivedNotification(new ControllerTaskReceivedNotification()
                            {
                                IDSystem = idSystem,
                                IDKey = key == null ? 0 : key.ID,
                                JobType = job.JobType,
                                DateOfExecution = job.ExecutedDateTime ?? DateTime.Now,
                                Status = Types.Notifications.NotificationStatus.New
                            });
                        }

                        // Sent once per batch, not per job, and only when at least one
                        // notification was created.
                        if (status.Count > 0)
                        {
                            MessageManager.Send(new ElvoTor.Messages.Notifications.ControllerTaskCompletedNotificationDeletedMessage());
                        }
                    }

                    // Runs only after all notifications are stored, so a failure while creating
                    // them skips the clear and the jobs stay on the controller for the next call,
                    // while the caller still gets the full list. The result of the clear is not
                    // checked.
                    await controllersService.ClearExecutedJobsFromController(result.Data.TransactionID);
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

        /// <summary>
        /// Uses the AA code as a byte and the current system number as the controller identity; any
        /// exception is logged and gives false.
        /// </summary>
        public async Task<bool> LockController()
        {
            LogManager.LogTechnical("ControllerActions.LockController()");

            try
            {
                // Locked when the controller answers the lock request with its certificates.
                return await LockController((byte)ConfigurationService.GetConfigurationAACode().Value, ProgramContext.Current.System.CurrentSystem.SystemNumber) != null;
            }
            catch (Exception ex)
            {
                LogManager.LogRemoteError("ControllerActions.LockController() " + ex.ToString());
            }

            return false;
        }

        #endregion

        #region Manage Controller

        /// <summary>
        /// Errors from the update lookup are logged and swallowed, so callers cannot tell whether
        /// it succeeded.
        /// </summary>
        public async Task GetLastRemoteUpdate()
        {
            try
            {
                await GetControllerElectronicKeysRemoteUpdatedInformation();
            }
            catch (Exception ex)
            {
                LogManager.LogRemoteError("ControllerActions.GetLastRemoteUpdate()" + ex.ToString());
            }
        }

        #endregion

        #region Private Methods

        public bool SwitchToGenericCertificate(DataModel.Controller controller)
        {
            try
            {
                LogManager.LogRemote($"ControllerActions.SwitchToGenericCertificate()");

                var locationManager = ServiceLocator.Current.GetService<ILocationManager>();

                var certificatesPath = locationManager.GetRemoteCertificatesLocation();

                // The certificate name joins the AA code and the system number, for example AA
                // code 5 and system number 12 give "iris_APIClient_5_12.pfx".
                string fileName = "iris_APIClient_" + 
                    ((byte)ConfigurationService.GetConfigurationAACode().Value).ToString() + 
                    "_" + ProgramContext.Current.System.CurrentSystem.SystemNumber + 
                    ".pfx";

                var filePath = Path.Combine(certificatesPath, fileName);

                LogManager.LogRemote($"ControllerActions.() Deleting CustomApiClient from machine: {filePath}");
                // File.Delete does nothing when the file is absent, but a missing folder or a
                // locked file throws, and then the controller record below is left unchanged.
                File.Delete(filePath);

                // Clearing the thumbprint, expiry, custom IP flag and address makes the controller
                // fall back to its default connection settings once the record is saved.
                controller.ServerCertificateThumbprint = "";
                controller.ServerCertificateExpirationDate = DateTime.MinValue;
                controller.UseCustomIP = false;
                controller.IPAddress = "";

                ServiceLocator.Current.GetService<IControllersService>().UpdateController(controller);

                return true;
            }
            catch (Exception)
            {
                // Unlike the other methods, failures here are not logged; only false is returned.
                return false;
            }
        }

        #endregion

        #region Send To Controller

        /// <summary>
        /// Linear scan that matches on the F code, group and UID together; an empty list gives
        /// false.
        /// </summary>
        private bool IsJobForKey(ElectronicKey electronicKey, List<Job> summarizedJobs)
        {
            int count = summarizedJobs.Count;
            for (int i = 0; i < count; i++)
            {
                // Jobs without a key, such as jobs for other targets, can never match and are
                // skipped.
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

        #endregion
    }
}
