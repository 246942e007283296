/*
 * Turns each electronic key's jobs that are not yet in the controller into one remote command
 * payload, uploads all payloads to the current system's controller in a single REST call, and also
 * offers job deletion on the controller and a network scan started from a progress view. For each
 * key, its jobs are sorted and grouped by type, and their commands are packed into one carrier
 * job. That payload holds an optional open-session command, the job commands and an optional
 * close-session command. Jobs whose effect rides on a carrier are linked to it by ID. After a
 * successful upload, both carriers and linked jobs are marked SentToController and saved.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Messages.Jobs;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Messages.Remote;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Jobs;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.Arrays;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Exceptions;
using ElvoTor.Utils.Instances;
using ElvoTor.Utils.Security;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Job = ElvoTor.DataModel.Job;

namespace ElvoTor.Actions
{
    public partial class ControllerActions : ActionsBase, IControllerActions
    {
        /// <summary>
        /// Returns true only when the upload reports OK. A failed upload or any exception returns
        /// false, and nothing is saved in either case. showNotifications only controls the dialogs;
        /// logging and refresh messages happen either way. An empty collection still makes the REST
        /// call, with an empty job list.
        /// </summary>
        public async Task<bool> SendJobsToControllerAsync(ObservableCollection<Job> keys, bool showNotifications = true)
        {
            try
            {
                IDynamicKeyJobsService dynamicKeyJobsService = ServiceLocator.Current.GetService<IDynamicKeyJobsService>();
                ICLIQAPI brisaniaApi = ServiceLocator.Current.GetService<ICLIQAPI>();

                int cantidad = keys.Count;
                List<Job> jobsDynamicKeyToSend = new List<Job>();
                // Shared by all keys in this call. It collects every job that gets no carrier of
                // its own but is marked sent together with the carriers, and its IDs are appended
                // to each carrier's LinkedJobs.
                List<Job> jobSensiblesQuedanPendientes = new List<Job>();

                // Also shared by all keys. A SetCylinderPermissions job gets a command only for
                // the first job seen with a given IDElement. Later jobs with the same IDElement,
                // even under another key, are held in the pending list instead.
                HashSet<int> idUsuariosConJobQueModificaPermisosEnCilindros = new HashSet<int>();
                LogManager.LogRemote("GetDynamicKeyForJobsConfigurationRequestMessage tiene " + cantidad + " para enviar al controlador");
                for (int i = 0; i < cantidad; i++)
                {
                    Job currentDynamicKey = keys[i];
                    // The list is re-sorted here, so the order of commands inside the session
                    // follows Compare_ControllerJobsAndAccessJobs, not the order the service returns.
                    List<Job> jobsNotInController = dynamicKeyJobsService.GetKeyJobsNotInControllerByKey(currentDynamicKey.ElectronicKey, false).ToList();
                    jobsNotInController.Sort(Compare_ControllerJobsAndAccessJobs);
                    // When this is true, a remote session is opened at the first job that is not
                    // held back. Its open and close commands then wrap the job commands for this
                    // key.
                    bool hayErrores = Is_ControllerJobsAwareInJobList(jobsNotInController);

                    // Per-key session state. haSidoOperacionOffline makes sure the session is
                    // opened at most once per key. sequenceNumber, timeStamp and remoteKey are
                    // passed to every command generator so all commands of one session share them.
                    bool haSidoOperacionOffline = false;
                    int sequenceNumber = 0;
                    DateTime timeStamp = DateTime.MinValue;
                    ProtectedBytes remoteKey = null;
                    ProtectedBytes remoteKeyEncrypted = null;
                    byte[] openCommandData = null;
                    byte[] closeCommandData = null;
                    List<byte[]> otherOperationsCommandData = new List<byte[]>();
                    Job jobToSend = null;
                    bool hasauditrails = false;
                    List<Job> dynamicKeyTreatmentJobs = new List<Job>();
                    List<Job> dynamicKeyScheduleJobs = new List<Job>();
                    List<Job> dynamicKeyAuditTrailJobs = new List<Job>();

                    // All decisions that close out a key are taken inside the last iteration (j +
                    // 1 == l). If a key has no jobs outside the controller, the body never runs,
                    // and no carrier is built or sent for it.
                    for (int j = 0, l = jobsNotInController.Count; j < l; j++)
                    {
                        bool isSensibleJob = false;
                        bool enviarEsteJobSensible = true;
                        // Only Authorizations jobs with reason SetCylinderPermissions count as
                        // sensitive. Every other job keeps enviarEsteJobSensible at true, so it
                        // can trigger the session opening below even though it gets no command of
                        // its own.
                        if (jobsNotInController[j].Type == JobType.Authorizations)
                        {
                            if (jobsNotInController[j].Reason == JobReason.SetCylinderPermissions)
                            {
                                isSensibleJob = true;
                                if (idUsuariosConJobQueModificaPermisosEnCilindros.Contains(jobsNotInController[j].IDElement))
                                {
                                    enviarEsteJobSensible = false;
                                }
                            }
                        }
                        // Validity, Schedule and AuditTrail jobs are only collected here. Just the
                        // last one of each type gets a command, built when the last job is
                        // reached.
                        if (jobsNotInController[j].Type == JobType.Validity)
                        {
                            dynamicKeyTreatmentJobs.Add(jobsNotInController[j]);
                        }
                        if (jobsNotInController[j].Type == JobType.Schedule)
                        {
                            dynamicKeyScheduleJobs.Add(jobsNotInController[j]);
                        }
                        if (jobsNotInController[j].Type == JobType.AuditTrail)
                        {
                            dynamicKeyAuditTrailJobs.Add(jobsNotInController[j]);
                        }
                        if (!enviarEsteJobSensible && isSensibleJob)
                        {
                            jobSensiblesQuedanPendientes.Add(jobsNotInController[j]);
                        }
                        if (enviarEsteJobSensible && isSensibleJob)
                        {
                            if (jobsNotInController[j].Type == JobType.Authorizations)
                            {
                                if (jobsNotInController[j].Reason == JobReason.SetCylinderPermissions)
                                {
                                    idUsuariosConJobQueModificaPermisosEnCilindros.Add(jobsNotInController[j].IDElement);
                                }
                            }
                        }
                        // The carrier is the last sensitive job that is actually sent. If none is
                        // sent, the last job of the sorted list becomes the carrier further down.
                        if (enviarEsteJobSensible && isSensibleJob)
                        {
                            jobToSend = jobsNotInController[j];
                        }
                        if (enviarEsteJobSensible)
                        {
                            if (hayErrores && !haSidoOperacionOffline)
                            {
                                timeStamp = DateTime.Now;
                                // The session key depends on the API's encryption setting. Under
                                // AES, a fresh 16-byte random key is generated for each session.
                                // Otherwise a 14-byte key is derived from the value GetKrm14
                                // returns for this key's system, F code, group and UID.
                                if (brisaniaApi.Settings.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
                                {
                                    remoteKeyEncrypted = brisaniaApi.Groups.GetKrm(ProgramContext.Current.System.CurrentSystem.ID, jobsNotInController[j].ElectronicKey.CLIQFCode, jobsNotInController[j].ElectronicKey.BRISANIAGroup, jobsNotInController[j].ElectronicKey.CLIQUID);
                                    remoteKey = new ProtectedBytes(new CLIQAPIRandomKeyGenerator().GenerateRandomKey(16));
                                    openCommandData = CLIQAPIRemotePDCommandGenerator.GenerateOpenSessionCommand(remoteKeyEncrypted, timeStamp, remoteKey);
                                }
                                else
                                {
                                    remoteKeyEncrypted = brisaniaApi.Groups.GetKrm14(ProgramContext.Current.System.CurrentSystem.ID, jobsNotInController[j].ElectronicKey.CLIQFCode, jobsNotInController[j].ElectronicKey.BRISANIAGroup, jobsNotInController[j].ElectronicKey.CLIQUID);
                                    ArrayUtils arrayUtils = new ArrayUtils();
                                    // Bytes 0–7 and 8–15 of the returned value are permuted into
                                    // two 7-byte blocks. Each block is reversed, and the two are
                                    // joined as bytes 0–6 and 7–13 of a 14-byte key. For example,
                                    // a permuted block a1..a7 becomes a7..a1 in the first half.
                                    byte[] data1 = new byte[7];
                                    byte[] data2 = new byte[7];
                                    byte[] desKey1 = new byte[8];
                                    byte[] desKey2 = new byte[8];
                                    arrayUtils.CopyArrayIntoArray(remoteKeyEncrypted.GetData(), 0, ref desKey1, 0, 8);
                                    arrayUtils.CopyArrayIntoArray(remoteKeyEncrypted.GetData(), 8, ref desKey2, 0, 8);
                                    CLIQAPIDESKeyUtils cliAPIDESKeyUtils = new CLIQAPIDESKeyUtils();
                                    cliAPIDESKeyUtils.PermutateDESKey(desKey1, ref data1);
                                    cliAPIDESKeyUtils.PermutateDESKey(desKey2, ref data2);
                                    byte[] reversed1 = arrayUtils.ReverseArray(data1);
                                    byte[] reversed2 = arrayUtils.ReverseArray(data2);
                                    byte[] reversedData = new byte[14];
                                    arrayUtils.CopyArrayIntoArray(reversed1, 0, ref reversedData, 0, 7);
                                    arrayUtils.CopyArrayIntoArray(reversed2, 0, ref reversedData, 7, 7);
                                    remoteKey = new ProtectedBytes(reversedData);
                                    openCommandData = CLIQAPIRemotePDCommandGenerator.GenerateOpenSessionCommand(remoteKeyEncrypted, timeStamp, remoteKey);
                                }

                                // The open-session command takes sequence number 1. Later
                                // generator calls receive sequenceNumber by ref, and the close
                                // command is built from whatever value it has at the end.
                                sequenceNumber = sequenceNumber + 1;
                                haSidoOperacionOffline = true;
                            }
                        }

                        List<byte[]> responseResult = null;
                        if (enviarEsteJobSensible && isSensibleJob)
                        {
                            // Only a sensitive job that is not held back produces commands here.
                            // Its result can be null, and then nothing is appended.
                            responseResult = GenerateCLIQAPIJobCommand(jobsNotInController[j], timeStamp, remoteKey, ref sequenceNumber);
                        }

                        if (responseResult != null)
                        {
                            for (int k = 0, m = responseResult.Count; k < m; k++)
                            {
                                otherOperationsCommandData.Add(responseResult[k]);
                            }
                        }

                        // At the last job, the newest Schedule, then Validity, then AuditTrail
                        // command is appended in that fixed order after the per-job commands. Each
                        // of these uses the same session key and timestamp.
                        if (j + 1 == l)
                        {
                            if (dynamicKeyScheduleJobs.Count > 0)
                            {
                                responseResult = GenerateCLIQAPIJobCommand(dynamicKeyScheduleJobs[dynamicKeyScheduleJobs.Count - 1], timeStamp, remoteKey, ref sequenceNumber);
                                if (responseResult != null)
                                {
                                    for (int k = 0, m = responseResult.Count; k < m; k++)
                                    {
                                        otherOperationsCommandData.Add(responseResult[k]);
                                    }
                                }
                            }
                        }

                        if (j + 1 == l)
                        {
                            if (dynamicKeyTreatmentJobs.Count > 0)
                            {
                                responseResult = GenerateCLIQAPIJobCommand(dynamicKeyTreatmentJobs[dynamicKeyTreatmentJobs.Count - 1], timeStamp, remoteKey, ref sequenceNumber);
                                if (responseResult != null)
                                {
                                    for (int k = 0, m = responseResult.Count; k < m; k++)
                                    {
                                        otherOperationsCommandData.Add(responseResult[k]);
                                    }
                                }
                            }
                        }

                        if (j + 1 == l)
                        {
                            if (dynamicKeyAuditTrailJobs.Count > 0)
                            {
                                hasauditrails = true;
                                // hasauditrails is set whenever any AuditTrail job exists for this
                                // key, even if generating its command returns null.
                                responseResult = GenerateCLIQAPIJobCommand(dynamicKeyAuditTrailJobs[dynamicKeyAuditTrailJobs.Count - 1], timeStamp, remoteKey, ref sequenceNumber);
                                if (responseResult != null)
                                {
                                    for (int k = 0, m = responseResult.Count; k < m; k++)
                                    {
                                        otherOperationsCommandData.Add(responseResult[k]);
                                    }
                                }
                            }
                        }

                        // The close command is only built if a session was opened for this key.
                        // Otherwise closeCommandData stays null for the join below.
                        if (j + 1 == l && hayErrores && haSidoOperacionOffline)
                        {
                            closeCommandData = CLIQAPIRemotePDCommandGenerator.GenerateCloseSessionCommand(timeStamp, remoteKey, sequenceNumber);
                        }

                        if (j + 1 == l && jobToSend == null)
                        {
                            jobToSend = jobsNotInController[j];
                        }

                        if (j + 1 == l)
                        {
                            // The payload is open + other commands + close joined in that order.
                            // The open and close parts can be null when no session was opened.
                            jobToSend.RemoteCommandData = JoinByteVector(openCommandData, otherOperationsCommandData, closeCommandData);
                            // remoteKey is assigned only when a session was opened; when
                            // hayErrores is false it is still null at this point, and no
                            // key is attached to the carrier job.
                            jobToSend.JobKey = remoteKey?.GetData();
                            jobToSend.HasAuditTrails = hasauditrails;
                        }

                        if (j + 1 == l)
                        {
                            if (jobToSend != null)
                            {
                                jobsDynamicKeyToSend.Add(jobToSend);
                            }

                            // Every collected Validity, Schedule and AuditTrail job that is not
                            // the carrier goes to the pending list. This includes the one whose
                            // command was already generated, so all of them are later marked sent
                            // and linked.
                            for (int k = 0; k < dynamicKeyTreatmentJobs.Count; k++)
                            {
                                if (dynamicKeyTreatmentJobs[k] != jobToSend)
                                {
                                    jobSensiblesQuedanPendientes.Add(dynamicKeyTreatmentJobs[k]);
                                }
                            }

                            for (int k = 0; k < dynamicKeyScheduleJobs.Count; k++)
                            {
                                if (dynamicKeyScheduleJobs[k] != jobToSend)
                                {
                                    jobSensiblesQuedanPendientes.Add(dynamicKeyScheduleJobs[k]);
                                }
                            }

                            for (int k = 0; k < dynamicKeyAuditTrailJobs.Count; k++)
                            {
                                if (dynamicKeyAuditTrailJobs[k] != jobToSend)
                                {
                                    jobSensiblesQuedanPendientes.Add(dynamicKeyAuditTrailJobs[k]);
                                }
                            }
                        }

                        // LinkedJobs starts with the carrier's own ID, followed by the IDs in the
                        // shared pending list as it stands now. For example, carrier 12 with
                        // pending 30 and 31 gives "12,30,31".
                        if (j + 1 == l)
                        {
                            string jobLinks = jobToSend.ID.ToString();
                            int cantidad2 = jobSensiblesQuedanPendientes.Count;

                            for (int k = 0; k < cantidad2; k++)
                            {
                                jobLinks = jobLinks + "," + jobSensiblesQuedanPendientes[k].ID;
                            }

                            jobToSend.LinkedJobs = jobLinks;
                        }
                    }
                }

                IControllersService controllerService = ServiceLocator.Current.GetService<IControllersService>();
                Controller controller = controllerService.GetControllerBySystem(ProgramContext.Current.System.CurrentSystem.ID);
                LogManager.LogRemote("CALL: SendJobsToController_Start");
                // A single call uploads the carriers of every key. Pending jobs are not part of
                // the payload and are only updated locally after success.
                RestUtils.RestResult<bool> sent = await controllerService.SendJobsToController(ConfigurationService.GetConfigurationAACode(), ProgramContext.Current.System.CurrentSystem.SystemNumber, jobsDynamicKeyToSend);
                LogManager.LogRemote("CALL: SendJobsToController_End Code:" + sent.StatusCode);
                // Statuses are changed and saved only after the controller accepts the upload. If
                // the upload fails, every job keeps its previous status and is picked up again on
                // the next call.
                if (sent.IsOK())
                {
                    for (int i = 0; i < jobsDynamicKeyToSend.Count; i++)
                    {
                        jobsDynamicKeyToSend[i].Status = JobStatus.SentToController;
                        dynamicKeyJobsService.UpdateDynamicJob(jobsDynamicKeyToSend[i]);
                    }

                    for (int i = 0; i < jobSensiblesQuedanPendientes.Count; i++)
                    {
                        jobSensiblesQuedanPendientes[i].Status = JobStatus.SentToController;
                        dynamicKeyJobsService.UpdateDynamicJob(jobSensiblesQuedanPendientes[i]);
                    }

                    // Asks the lockchart and job list views to reload so they show the new
                    // SentToController statuses.
                    MessageManager.Send(new RefreshLockchartRequestMessage());
                    MessageManager.Send(new RefreshJobListRequestMessage());

                    if (showNotifications)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager["ManagerPendingJobsSent"]);
                    }
                    return true;
                }

                if (showNotifications)
                {
                    MessageDialogManager.ShowInformation(LanguageManager["ManagerControllerConnectionFailed"]);
                }
                return false;
            }
            catch (Exception ex)
            {
                // Any exception while building commands or uploading lands here. Because the
                // statuses are only saved after a successful upload, no job has been saved as sent
                // yet.
                LogManager.LogException(ex);
                if (showNotifications)
                {
                    MessageDialogManager.ShowError(LanguageManager["ManagerControllerConnectionFailed"]);
                }
                return false;
            }
        }

        /// <summary>
        /// Passes the given IDs straight to the controller service and returns the Data of the REST
        /// result without checking StatusCode. Exceptions are not caught here and reach the caller.
        /// </summary>
        public async Task<List<int>> DeleteJobsFromControllerAsync(List<int> local)
        {
            LogManager.LogRemote("CALL: SendDeleteCommandToController sending " + local.Count + " remove commands");
            IControllersService controllerService = ServiceLocator.Current.GetService<IControllersService>();
            // The controller looked up here is not passed to the delete call. The service call
            // below receives only the ID list.
            Controller controller = controllerService.GetControllerBySystem(ProgramContext.Current.System.CurrentSystem.ID);

            RestUtils.RestResult < List<int> > remove = await controllerService.DeleteJobsFromController(local);
            LogManager.LogRemote("CALL: SendDeleteCommandToController response code" + remove.StatusCode);
            return remove.Data;
        }

        public async Task<bool> InvokeScanNetwork()
        {
            try
            {
                IProgressViewActions progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();
                LogManager.LogRemote("CALL: InvokeScanNetwork_ProgressView");
                // Opens the progress view under the ScanNetwork task ID with localized title and
                // close label, passing an empty delegate as the callback.
                progressViewActions.ShowProgressView(ViewProgressTaskIDs.ScanNetwork, LanguageManager["ProgressViewFormTitle"], true, LanguageManager["LabelClose"], () =>
                {
                },
                true);

                // Resumes the connection status timer once the progress view call has returned.
                // Returns true whenever no exception is thrown.
                MessageManager.Send(new ResumeConnectionStatusTimerRequestMessage());
                return true;
            }
            catch (System.Reflection.TargetInvocationException ex)
            {
                // Only TargetInvocationException is caught, and its InnerException decides what
                // the user sees. A CustomException shows its own user text, a cancellation shows
                // an informational message, and anything else shows a generic device-connection
                // error. Other exception types propagate to the caller.
                LogManager.LogException(ex.InnerException);
                if (ex.InnerException is CustomException)
                {
                    MessageDialogManager.ShowError(((CustomException)ex.InnerException).ToUserText());
                }
                else if (ex.InnerException is OperationCanceledException)
                {
                    MessageDialogManager.ShowInformation(LanguageManager["ManagerActionCanceledByUser"]);
                }
                else
                {
                    MessageDialogManager.ShowError(LanguageManager["DeviceConnectionManagerFailToRetriveInformationConnectedDevice"]);
                }

                return false;
            }
        }
    }
}
