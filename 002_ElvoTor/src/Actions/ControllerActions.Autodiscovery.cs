/*
 * Finds a controller on the network by pinging IPv4 ranges and offering each host that answers to
 * the controllers service; it also builds and sends remote key-validity jobs.
 * AutodiscoverNetworkController first scans the subnet of each local IPv4 address that IsPrivate
 * accepts. If nothing is found there, it scans three fixed address ranges. Each scan resets the
 * shared respondingHosts list and pendingPings countdown, fires asynchronous pings, waits on the
 * countdown, then tries the collected hosts in order until one is accepted and stored as a
 * connection parameter. SendRemoteCommandJobs turns each revalidable key into a job of
 * open-session, set-validity and close-session bytes and sends the batch to the current system's
 * controller.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.DataModel;
using ElvoTor.Managers;
using ElvoTor.Managers.Database;
using ElvoTor.Parameters;
using ElvoTor.Parameters.Remote;
using ElvoTor.RestUtils;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Keys;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils;
using ElvoTor.Utils.Arrays;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.Database.Interfaces;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows.Controls;
using System.Threading.Tasks;
using System.Net.WebSockets;
using Newtonsoft.Json;


namespace ElvoTor.Actions
{
    public partial class ControllerActions : ActionsBase, IControllerActions
    {
        #region Public methods
        #region Controller
        /// <summary>
        /// Returns true when both scan phases finish, whether or not a controller was found; the
        /// dialog tells the user which. It returns false only when an exception ends the scan
        /// early.
        /// </summary>
        public async Task<bool> AutodiscoverNetworkController()
        {
            IProgressViewActions progressActions = ServiceLocator.Current.GetService<IProgressViewActions>();
            IControllersService controllersService = ServiceLocator.Current.GetService<IControllersService>();
            Controller controller = controllersService.GetControllerBySystem(ProgramContext.Current.System.CurrentSystem.ID);
            ILocationManager locationManager = ServiceLocator.Current.GetService<ILocationManager>();

            // Holds the local addresses whose subnets are scanned first, in interface enumeration
            // order.
            List<UnicastIPAddressInformation> ipAddresses = new List<UnicastIPAddressInformation>();
            // Set by each call to AutodiscoverControllerAsync; a true value ends the host loop,
            // the local-subnet loop and the fixed-range phase.
            bool bFound = false;

            try
            {
                foreach (NetworkInterface netInterface in NetworkInterface.GetAllNetworkInterfaces())
                {
                    foreach (UnicastIPAddressInformation addrInfo in netInterface.GetIPProperties().UnicastAddresses)
                    {
                        // Only IPv4 addresses are kept, because the range arithmetic below works
                        // on 32-bit unsigned values and needs an IPv4 mask.
                        if (addrInfo.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                        {
                            if (IsPrivate(addrInfo.Address))
                            {
                                ipAddresses.Add(addrInfo);
                            }
                        }
                    }
                }

                // scan the networks of the local interfaces

                for (int i = 0; i < ipAddresses.Count; i++)
                {
                    progressActions.CancelIfNeeded(ViewProgressTaskIDs.ScanNetwork);
                    NetworkUtils networkUtils = new NetworkUtils();

                    // range[0] and range[1] are the first and last addresses to ping, as unsigned
                    // integers, and both are included in the loop. For example, if range is [A,
                    // A+253], then length is 253, 254 pings are sent and the progress value runs
                    // from 0 to 253.
                    uint[] range = networkUtils.GetIpUintRange(ipAddresses[i].Address.ToString(), ipAddresses[i].IPv4Mask.ToString(), true);
                    // The label shows the address one below the first scanned address, so that it
                    // reads as the network start.
                    string start = networkUtils.ToIPAddress(range[0] - 1).ToString();
                    int length = (int)(range[1] - range[0]);
                    progressActions.SetProgressViewBarMode(ViewProgressTaskIDs.ScanNetwork, true, false);
                    progressActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.ScanNetwork, LanguageManager["MESSAGE_TCPIP_SCAN"] + ": " + start, 0, length, 0);

                    // respondingHosts and pendingPings are shared with the ping completion handler
                    // and are replaced before every sweep, so hosts from an earlier subnet are not
                    // tried again.
                    respondingHosts = new List<string>();
                    LogManager.LogRemote("Clients: " + start);
                    // The count starts at 1, not 0, so the event cannot reach zero while pings are
                    // still being queued; the Signal after the loop removes this extra count.
                    pendingPings = new CountdownEvent(1);

                    for (uint ip = range[0]; ip <= range[1]; ip++)
                    {
                        progressActions.CancelIfNeeded(ViewProgressTaskIDs.ScanNetwork);
                        progressActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.ScanNetwork, 0, length, (int)(ip - range[0]));

                        string ipAddress = networkUtils.ToIPAddress(ip).ToString();
                        Ping pingSender = new Ping();
                        pingSender.PingCompleted += Ping_Process_OnCompleted;
                        // The count is raised before SendAsync starts, so a reply that completes
                        // at once cannot signal an event that has not yet counted it.
                        pendingPings.AddCount();
                        pingSender.SendAsync(ipAddress.ToString(), 1000, ipAddress.ToString());
                    }

                    pendingPings.Signal();
                    // Wait returns when the count reaches zero or after 60000 ms, whichever comes
                    // first. The host list is then read as it stands, so late replies after the
                    // timeout are not tried in this sweep.
                    pendingPings.Wait(60000);

                    LogManager.LogRemote("Discovered: " + respondingHosts.Count() + " " + "clients running controllers.");
                    progressActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.ScanNetwork, LanguageManager["MESSAGE_TCPIP_CONNECT_CLIQBASE"], 0, respondingHosts.Count, 0);

                    for (int j = 0; j < respondingHosts.Count; j++)
                    {
                        progressActions.CancelIfNeeded(ViewProgressTaskIDs.ScanNetwork);
                        progressActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.ScanNetwork, 0, respondingHosts.Count, j);
                        // Hosts are tried one at a time and in the order their replies were
                        // recorded; each await finishes before the next host is tried.
                        bFound = await controllersService.AutodiscoverControllerAsync(IPAddress.Parse(respondingHosts[j]));
                        if (bFound)
                        {
                            // Only the first host that is accepted is stored, marked with true,
                            // and the remaining hosts are skipped.
                            ParameterManager.AddParameter(new ControllerConnectionInformationParameter(respondingHosts[j], true));
                            break;
                        }

                    }

                    // Leaves the local-subnet loop, and the bFound check at the top of the next
                    // loop then skips all three fixed ranges.
                    if (bFound)
                        break;
                }

                // scan for class B networks

                for (int i = 0; i < 3; i++)
                {
                    // Checked on each pass because a host found in one fixed range ends the phase
                    // before the next range is scanned.
                    if (bFound)
                        break;

                    NetworkUtils network = new NetworkUtils();

                    uint[] range = network.GetIpUintRange("172.16.1.1", "255.240.1.1", true);

                    // Selects one of three fixed address and mask pairs for this pass; each pair
                    // goes through the same GetIpUintRange call that is used for the local
                    // subnets.
                    switch (i)
                    {
                        case 0:
                            range = network.GetIpUintRange("172.16.1.1", "255.240.1.1", true);
                            break;
                        case 1:
                            range = network.GetIpUintRange("172.24.1.1", "255.248.1.1", true);
                            break;
                        case 2:
                            range = network.GetIpUintRange("172.28.1.1", "255.254.1.1", true);
                            break;
                    }

                    string start = network.ToIPAddress(range[0] - 1).ToString();
                    int length = (int)(range[1] - range[0]);
                    progressActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.ScanNetwork, LanguageManager["MESSAGE_TCPIP_SCAN"] + ": " + start, 0, length, 0);

                    respondingHosts = new List<string>();
                    LogManager.LogRemote("Clients: " + start);
                    pendingPings = new CountdownEvent(1);

                    for (uint ip = range[0]; ip <= range[1]; ip++)
                    {
                        progressActions.CancelIfNeeded(ViewProgressTaskIDs.ScanNetwork);

                        // These ranges are much larger, so the bar is updated only when the
                        // absolute address value is a multiple of 1000, not at every address. That
                        // is roughly once per 1000 pings.
                        if ((ip % 1000) == 0)
                            progressActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.ScanNetwork, 0, length, (int)(ip - range[0]));

                        string ipAddress = network.ToIPAddress(ip).ToString();
                        Ping pingSender = new Ping();
                        pingSender.PingCompleted += Ping_Process_OnCompleted;
                        pendingPings.AddCount();
                        pingSender.SendAsync(ipAddress.ToString(), 1000, ipAddress.ToString());
                    }

                    pendingPings.Signal();
                    pendingPings.Wait(60000);

#pragma warning disable CA1416
                    LogManager.LogRemote("Discovered: " + respondingHosts.Count() + " " + "clients running controllers.");
#pragma warning restore CA1416
                    progressActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.ScanNetwork, LanguageManager["MESSAGE_TCPIP_CONNECT_CLIQBASE"], 0, respondingHosts.Count, 0);

                    for (int j = 0; j < respondingHosts.Count; j++)
                    {
                        progressActions.CancelIfNeeded(ViewProgressTaskIDs.ScanNetwork);
                        progressActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.ScanNetwork, 0, respondingHosts.Count, j);
                        bFound = await controllersService.AutodiscoverControllerAsync(IPAddress.Parse(respondingHosts[j]));
                        if (bFound)
                        {
                            ParameterManager.AddParameter(new ControllerConnectionInformationParameter(respondingHosts[j], true));
                            break;
                        }

                    }
                }

                // The dialog is modal, so the progress view closes only after the user dismisses
                // it.
                if (bFound)
                {
                    MessageDialogManager.ShowInformation(LanguageManager["MESSAGE_DISCOVERED_CONTROLLER_TCPIP"]);
                }
                else
                {
                    MessageDialogManager.ShowInformation(LanguageManager["MESSAGE_COULD_NOT_DISCOVERED_CONTROLLER_TCPIP"]);
                }
                progressActions.CloseViewProgress(ViewProgressTaskIDs.ScanNetwork);
            }
            catch (Exception ex)
            {
                // Any exception here, including one thrown by a progress call, ends both scan
                // phases. The progress view is still closed before false is returned.
                LogManager.LogException(ex);
                progressActions.CloseViewProgress(ViewProgressTaskIDs.ScanNetwork);
                return false;
            }

            return true;
        }

        #region Jobs management

        /// <summary>
        /// Declared async void, so the caller cannot await it or see its errors; every exception is
        /// caught and logged here. An exception on any key means no jobs from this call are sent.
        /// </summary>
        private async void SendRemoteCommandJobs(List<RevalidableElectronicKey> revalidableElectronicKeys)
        {
            try
            {
                int idSystem = ProgramContext.Current.System.CurrentSystem.ID;
                ICLIQAPI cliqApi = ServiceLocator.Current.GetService<ICLIQAPI>();

                List<Job> jobs = new List<Job>();

                // Create PD jobs
                for (int i = 0; i < revalidableElectronicKeys.Count; i++)
                {
                    // The initial values are overwritten on every path below; each iteration
                    // starts with fresh buffers for one key.
                    DateTime date = DateTime.MinValue;
                    ProtectedBytes key = null;
                    ProtectedBytes krm = null;
                    byte[] openSessionData = null;
                    byte[] closeSessionData = null;
                    List<byte[]> commandsData = new List<byte[]>();

                    // This one timestamp is passed to the open-session, set-validity and
                    // close-session generators, so all three blocks of a job share it.
                    date = DateTime.Now;

                    DataModel.ElectronicKey electronicKey = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeyByCLIQOIdentity(idSystem, revalidableElectronicKeys[i].GR, revalidableElectronicKeys[i].UID);
                    // The ID is built from the key's group and UID. For example, group 3 and UID
                    // 25 give 3 * -10000 - 25 = -30025.
                    Job job = new Job() { ID = electronicKey.CLIQGroup * (-10000) - electronicKey.CLIQUID, Type = JobType.Validity, Reason = JobReason.UpdateValidity, IDSystem = idSystem, IDElement = electronicKey.ID, HasAuditTrails = false, ElementType = JobElement.DynamicKey };

                    int internalIndex = 0;

                    // The encryption setting decides how the krm value is fetched and how the
                    // session key passed to every command generator is formed.
                    if (cliqApi.Settings.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
                    {
                        krm = cliqApi.Groups.GetKrm(ProgramContext.Current.System.CurrentSystem.ID, revalidableElectronicKeys[i].FCode, revalidableElectronicKeys[i].GR, revalidableElectronicKeys[i].UID);
                        // In the AES branch the session key is 16 fresh random bytes, unrelated to
                        // krm.
                        key = new ProtectedBytes(new CLIQAPIRandomKeyGenerator().GenerateRandomKey(16));
                        openSessionData = CLIQAPIRemotePDCommandGenerator.GenerateOpenSessionCommand(krm, date, key);
                    }
                    else
                    {
                        krm = cliqApi.Groups.GetKrm14(ProgramContext.Current.System.CurrentSystem.ID, revalidableElectronicKeys[i].FCode, revalidableElectronicKeys[i].GR, revalidableElectronicKeys[i].UID);

                        ArrayUtils arrayUtils = new ArrayUtils();
                        byte[] permutatedDesKey1 = new byte[7];
                        byte[] permutatedDesKey2 = new byte[7];
                        byte[] desKey1 = new byte[8];
                        byte[] desKey2 = new byte[8];
                        // In the other branch the session key comes from krm, which must hold at
                        // least 16 bytes: bytes 0 to 7 and bytes 8 to 15 each become one 8-byte
                        // half.
                        arrayUtils.CopyArrayIntoArray(krm.GetData(), 0, ref desKey1, 0, 8);
                        arrayUtils.CopyArrayIntoArray(krm.GetData(), 8, ref desKey2, 0, 8);

                        CLIQAPIDESKeyUtils CLIQAPIDESKeyUtils = new CLIQAPIDESKeyUtils();
                        // PermutateDESKey writes each 8-byte half into a 7-byte buffer.
                        CLIQAPIDESKeyUtils.PermutateDESKey(desKey1, ref permutatedDesKey1);
                        CLIQAPIDESKeyUtils.PermutateDESKey(desKey2, ref permutatedDesKey2);

                        // Both 7-byte results are reversed and then placed one after the other.
                        // This gives a 14-byte key: the first half's bytes fill positions 0 to 6
                        // and the second half's fill 7 to 13.
                        byte[] permutatedDesKey1r = arrayUtils.ReverseArray(permutatedDesKey1);
                        byte[] permutatedDesKey2r = arrayUtils.ReverseArray(permutatedDesKey2);
                        byte[] f20Data = new byte[14];
                        arrayUtils.CopyArrayIntoArray(permutatedDesKey1r, 0, ref f20Data, 0, 7);
                        arrayUtils.CopyArrayIntoArray(permutatedDesKey2r, 0, ref f20Data, 7, 7);

                        key = new ProtectedBytes(f20Data);
                        openSessionData = CLIQAPIRemotePDCommandGenerator.GenerateOpenSessionCommand(krm, date, key);
                    }

                    // The index starts at 0 and rises by one for each block after the open
                    // session: the set-validity command gets 1 and the close-session command gets
                    // 2.
                    internalIndex = internalIndex + 1;
                    // The validity window runs from the current time to one minute later, read
                    // from DateTime.Now again rather than from date.
                    byte[] commandData = CLIQAPIRemotePDCommandGenerator.GenerateSetKeyValidityCommand(date, key, internalIndex, KeyValidityMode.TIME_VALIDITY, DateTime.Now, DateTime.Now.AddMinutes(1));
                    commandsData.Add(commandData);

                    internalIndex = internalIndex + 1;
                    closeSessionData = CLIQAPIRemotePDCommandGenerator.GenerateCloseSessionCommand(date, key, internalIndex);

                    // The blocks are joined in this order: open session, then the commands, then
                    // close session. The session key is also stored on the job as plain bytes.
                    job.RemoteCommandData = JoinByteVector(openSessionData, commandsData, closeSessionData);
                    job.JobKey = key.GetData();
                    jobs.Add(job);
                }

                // Nothing is sent when the key list is empty.
                if (jobs.Count > 0)
                {
                    IControllersService controllersService = ServiceLocator.Current.GetService<IControllersService>();
                    Controller controller = controllersService.GetControllerBySystem(ProgramContext.Current.System.CurrentSystem.ID);
                    LogManager.LogRemote("Sending Control commands to controller. Please wait.");
                    // The whole batch goes out in one request, tagged with the configuration code
                    // and the current system number. Only the returned status code is logged, and
                    // the result does not change what happens next.
                    RestResult<bool> sent = await controllersService.SendJobsToController(ConfigurationService.GetConfigurationAACode(), ProgramContext.Current.System.CurrentSystem.SystemNumber, jobs);
                    LogManager.LogRemote("Sending Control commands to controller. Result: " + sent.StatusCode);
                }
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception);
            }
        }
        #endregion
        #endregion

        #endregion
    }
}
