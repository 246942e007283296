/*
 * Talks to the remote controller of the current system over HTTPS with JSON, with one public
 * method per controller route. Every call goes through SendAsync. SendAsync looks the controller
 * up again for each request, builds the URL and checks the server certificate against the
 * controller's stored thumbprints. It then serialises any body and turns the answer into a
 * RestResult. Network, timeout, JSON and URL failures are logged and returned as status code 0
 * instead of being thrown, so callers test the result rather than catching. Uploads of the
 * software and of the APT package share UpdateIfNeeded, which compares a version read from a file
 * name with the controller's version before sending the file.
 */
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.RestUtils;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.CLIQ;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.RestData;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace ElvoTor.RemoteController
{
    /// <summary>
    /// REST client of the remote controller of the current system. Requests and answers are JSON
    /// over HTTPS; the controller's certificate is accepted when its thumbprint is the one stored
    /// for the controller.
    /// </summary>
    public sealed class RemoteControllerClient
    {
        #region Constants

        private const string JSON_MEDIA_TYPE = "application/json";
        private const string SOFTWARE_FOLDER = "Software";
        private const string APT_PACK_FOLDER = "AptPack";

        private const string ROUTE_AUTODISCOVER = "autodiscover";
        private const string ROUTE_STATUS = "controller/status";
        private const string ROUTE_VERSION = "controller/version";
        private const string ROUTE_SOFTWARE = "controller/software";
        private const string ROUTE_APT_PACK_VERSION = "controller/aptpack/version";
        private const string ROUTE_APT_PACK = "controller/aptpack";
        private const string ROUTE_LOCK = "controller/lock";
        private const string ROUTE_LOCK_CONFIRMED = "controller/lock/confirmed";
        private const string ROUTE_RESTART = "controller/restart";
        private const string ROUTE_RESTART_AFTER_RENEWAL = "controller/restart/renewal";
        private const string ROUTE_CONTROLLER_CERTIFICATE_RENEWAL = "controller/certificate/renewal";
        private const string ROUTE_CONTROLLER_CERTIFICATE_RENEWAL_CONFIRM = "controller/certificate/renewal/confirm";
        private const string ROUTE_CLM_CERTIFICATE_RENEWAL = "clm/certificate/renewal";
        private const string ROUTE_CLM_CERTIFICATE_RENEWAL_CONFIRM = "clm/certificate/renewal/confirm";
        private const string ROUTE_LOGS = "controller/logs";
        private const string ROUTE_FACTORY_SETTINGS = "controller/factorysettings";
        private const string ROUTE_WALLPDS_STATUS = "wallpds/status";
        private const string ROUTE_WALLPD_CERTIFICATES = "wallpds/{0}/{1}/certificates";
        private const string ROUTE_WALLPDS_AVAILABLE = "wallpds/available";
        private const string ROUTE_WALLPDS_PARAMETERS = "wallpds/parameters";
        private const string ROUTE_WALLPDS_CERTIFICATES_RENEWAL = "wallpds/certificates/renewal";
        private const string ROUTE_WALLPDS_CERTIFICATES_RENEWAL_CONFIRM = "wallpds/certificates/renewal/confirm";
        private const string ROUTE_JOBS = "jobs";
        private const string ROUTE_JOBS_DELETE = "jobs/delete";
        private const string ROUTE_JOBS_EXECUTED = "jobs/executed";
        private const string ROUTE_JOBS_EXECUTED_CLEAR = "jobs/executed/clear";
        private const string ROUTE_JOBS_STATUS = "jobs/status";
        private const string ROUTE_KEYS_REMOTE_UPDATED = "keys/remoteupdated?aaCode={0}&mks={1}";
        private const string ROUTE_KEYS_REVALIDATION = "keys/revalidation";
        private const string ROUTE_KEY_REVALIDATION_INFO = "keys/revalidation/info?revalidable={0}";
        private const string ROUTE_KEYS_REVALIDATION_DELETE = "keys/revalidation/delete";
        private const string ROUTE_KEYS_REVALIDATED = "keys/revalidated";
        private const string ROUTE_KEYS_REVALIDATED_CONFIRM = "keys/revalidated/confirm";
        private const string ROUTE_KEYS_LOST = "keys/lost";

        #endregion

        #region Fields

        /// <summary>
        /// A single instance is shared through Current. It keeps no connection, only the lazily
        /// resolved log manager, because every request builds its own HttpClient.
        /// </summary>
        private static readonly RemoteControllerClient current = new RemoteControllerClient();

        /// <summary>
        /// Filled on first use by LogManager rather than at construction, so creating the instance
        /// does not touch the service locator.
        /// </summary>
        private ILogManager logManager;

        #endregion

        #region Properties

        /// <summary>
        /// The client shared by the program.
        /// </summary>
        public static RemoteControllerClient Current
        {
            get { return current; }
        }

        private ILogManager LogManager
        {
            get
            {
                if (logManager == null)
                {
                    logManager = ServiceLocator.Current.GetService<ILogManager>();
                }

                return logManager;
            }
        }

        /// <summary>
        /// The controller of the current system.
        /// </summary>
        private Controller Controller
        {
            // Evaluated again on each read, so a change of current system reaches the next
            // request. It requires ProgramContext.Current.System.CurrentSystem to be set, even for
            // calls that pass their own IP address, because SendAsync still reads the port and
            // thumbprints from this controller.
            get { return ServiceLocator.Current.GetService<IControllersService>().GetControllerBySystem(ProgramContext.Current.System.CurrentSystem.ID); }
        }

        #endregion

        #region Controller

        /// <summary>
        /// True when a controller answers the autodiscovery at the given address.
        /// </summary>
        public async Task<bool> AutodiscoverControllerAsync(IPAddress ipAddress)
        {
            // Passing the address makes SendAsync skip URLBase and the stored IP, but the stored
            // port and thumbprints still apply. An unreachable address gives status 0, and an
            // answer with an empty or error body leaves Data at its default; both give false.
            RestResult<AutodiscoverControllerResult> result = await SendAsync<AutodiscoverControllerResult>(HttpMethod.Get, ROUTE_AUTODISCOVER, null, ipAddress.ToString());
            return result.IsOK() && result.Data != null;
        }

        public Task<RestResult<ControllerStatus>> GetControllerStatusAsync()
        {
            return SendAsync<ControllerStatus>(HttpMethod.Get, ROUTE_STATUS);
        }

        public Task<RestResult<ControllerVersion>> GetControllerVersionAsync()
        {
            return SendAsync<ControllerVersion>(HttpMethod.Get, ROUTE_VERSION);
        }

        public Task<RestResult<ControllerVersion>> GetControllerAptPackVersionAsync()
        {
            return SendAsync<ControllerVersion>(HttpMethod.Get, ROUTE_APT_PACK_VERSION);
        }

        public Task<RestResult<LockControllerResult>> LockControllerAsync(byte aaCode, string mks)
        {
            return SendAsync<LockControllerResult>(HttpMethod.Post, ROUTE_LOCK, new LockControllerRequest(aaCode, mks));
        }

        public Task<RestResult<bool>> LockControllerConfirmedAsync(byte aaCode, string mks)
        {
            return SendAsync<bool>(HttpMethod.Post, ROUTE_LOCK_CONFIRMED, new ControllerLockedBySystemRequest(aaCode, mks));
        }

        /// <summary>
        /// Returned as a plain Task, as are the next two methods, so callers can wait for the
        /// request but get no status back. A failed send is logged by SendAsync and does not throw.
        /// </summary>
        public Task RestartControllerAsync()
        {
            return SendAsync<bool>(HttpMethod.Post, ROUTE_RESTART);
        }

        public Task RestartControllerAfterRenewalAsync()
        {
            return SendAsync<bool>(HttpMethod.Post, ROUTE_RESTART_AFTER_RENEWAL);
        }

        public Task ResetControllerToFactorySettings()
        {
            return SendAsync<bool>(HttpMethod.Post, ROUTE_FACTORY_SETTINGS);
        }

        public Task<RestResult<ControllerSoftwareFileInfoForCLM>> GetControllerLogsAsync()
        {
            return SendAsync<ControllerSoftwareFileInfoForCLM>(HttpMethod.Get, ROUTE_LOGS);
        }

        #endregion

        #region Software

        /// <summary>
        /// Uploads the controller software of the Software folder of the updates when it is newer
        /// than the controller's.
        /// </summary>
        public Task<ControllerSoftwareUpdateResult> UpdateControllerSoftwareIfNeeded()
        {
            return UpdateIfNeeded(SOFTWARE_FOLDER, ROUTE_VERSION, ROUTE_SOFTWARE);
        }

        /// <summary>
        /// Uploads the APT package of the AptPack folder of the updates when it is newer than the
        /// controller's.
        /// </summary>
        public Task<ControllerSoftwareUpdateResult> UpdateControllerAptPackIfNeeded()
        {
            return UpdateIfNeeded(APT_PACK_FOLDER, ROUTE_APT_PACK_VERSION, ROUTE_APT_PACK);
        }

        /// <summary>
        /// The folder holds one file, named major_minor after its version (3_12.bin is 3.12). Any
        /// other content, a failed version query or a refused upload is an Error.
        /// </summary>
        private async Task<ControllerSoftwareUpdateResult> UpdateIfNeeded(string folder, string versionRoute, string uploadRoute)
        {
            // Looks in the given folder under the update download location from ILocationManager.
            // A missing folder counts as empty and so returns Error rather than throwing.
            string location = Path.Combine(ServiceLocator.Current.GetService<ILocationManager>().GetControllerDownloadUpdateFileLocation(), folder);
            string[] files = Directory.Exists(location) ? Directory.GetFiles(location) : new string[0];
            // No file and more than one file are both Error; no file is ever chosen by name or
            // date.
            if (files.Length != 1)
            {
                return ControllerSoftwareUpdateResult.Error;
            }

            // For example, 3_12.bin gives parts 3 and 12, while 3_12_1.bin gives three parts and
            // 3.bin gives one, so both of those are Error. RemoveEmptyEntries makes 3__12 read as
            // 3 and 12.
            string[] versionParts = Path.GetFileNameWithoutExtension(files[0]).Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
            if (versionParts.Length != 2 || !int.TryParse(versionParts[0], out int majorVersion) || !int.TryParse(versionParts[1], out int minorVersion))
            {
                return ControllerSoftwareUpdateResult.Error;
            }

            // The controller is asked before the file is read, so a NotNeeded outcome costs no
            // file read. A failed or empty version answer is Error and never leads to an upload.
            RestResult<ControllerVersion> versionResult = await SendAsync<ControllerVersion>(HttpMethod.Get, versionRoute);
            if (!versionResult.IsOK() || versionResult.Data == null)
            {
                return ControllerSoftwareUpdateResult.Error;
            }

            // Equal versions count as not older, so the same file is not sent again: controller
            // 3.12 with file 3_12 gives NotNeeded.
            if (!IsOlder(versionResult.Data, majorVersion, minorVersion))
            {
                return ControllerSoftwareUpdateResult.NotNeeded;
            }

            // The whole file is read into memory and sent as Base64 text inside the JSON body,
            // which makes the content about four thirds of the file size. OriginalSize keeps the
            // byte count before encoding.
            byte[] content = File.ReadAllBytes(files[0]);
            ControllerSoftwareFileInfo softwareFileInfo = new ControllerSoftwareFileInfo();
            softwareFileInfo.Filename = Path.GetFileName(files[0]);
            softwareFileInfo.OriginalSize = content.Length;
            softwareFileInfo.Content = Convert.ToBase64String(content);
            using (SHA256 sha256 = SHA256.Create())
            {
                // The hash is taken over the raw bytes, not over the Base64 text.
                softwareFileInfo.FileHash = sha256.ComputeHash(content);
            }

            RestResult<bool> uploadResult = await SendAsync<bool>(HttpMethod.Post, uploadRoute, softwareFileInfo);
            // Done needs both a success status and a true body. A success status with false or an
            // empty body is Error.
            return uploadResult.IsOK() && uploadResult.Data ? ControllerSoftwareUpdateResult.Done : ControllerSoftwareUpdateResult.Error;
        }

        /// <summary>
        /// Major first, then minor: 2.9 is older than 3.0, 3.5 is not older than 3.4.
        /// </summary>
        private static bool IsOlder(ControllerVersion controllerVersion, int majorVersion, int minorVersion)
        {
            // When the majors differ they decide alone, whatever the minors: controller 2.99
            // against file 3.0 is older.
            if (controllerVersion.MajorVersion != majorVersion)
            {
                return controllerVersion.MajorVersion < majorVersion;
            }

            // Minors are compared only when the majors are equal: controller 3.4 against file 3.5
            // is older, and 3.5 against 3.5 is not.
            return controllerVersion.MinorVersion < minorVersion;
        }

        #endregion

        #region Certificates

        public Task<RestResult<ControllerCertificateRenewalInformation>> GetControllerCertifcateRenewalInformationAsync()
        {
            return SendAsync<ControllerCertificateRenewalInformation>(HttpMethod.Get, ROUTE_CONTROLLER_CERTIFICATE_RENEWAL);
        }

        public Task<RestResult<CLMCertificateRenewalInformation>> GetCLMCertifcateRenewalInformationAsync()
        {
            return SendAsync<CLMCertificateRenewalInformation>(HttpMethod.Get, ROUTE_CLM_CERTIFICATE_RENEWAL);
        }

        public Task<RestResult<bool>> ConfirmControllerCertifcateRenewalAsync()
        {
            return SendAsync<bool>(HttpMethod.Post, ROUTE_CONTROLLER_CERTIFICATE_RENEWAL_CONFIRM);
        }

        public Task<RestResult<bool>> ConfirmCLMCertifcateRenewalAsync()
        {
            return SendAsync<bool>(HttpMethod.Post, ROUTE_CLM_CERTIFICATE_RENEWAL_CONFIRM);
        }

        #endregion

        #region WallPD

        public Task<RestResult<List<WallPDStatus>>> GetWallPDsStatusAsync()
        {
            return SendAsync<List<WallPDStatus>>(HttpMethod.Get, ROUTE_WALLPDS_STATUS);
        }

        public Task<RestResult<GetWallPDCertificatesResult>> GetWallPDCertificatesAsync(byte aaCode, string mks, int group, int uid)
        {
            // Group and UID go into the path: group 2 with UID 15 gives wallpds/2/15/certificates.
            // The AA code and mks travel in the POST body.
            return SendAsync<GetWallPDCertificatesResult>(HttpMethod.Post, string.Format(ROUTE_WALLPD_CERTIFICATES, group, uid), new GetWallPDCertificatesRequest(aaCode, mks));
        }

        public Task<RestResult<bool>> SetAvailableWallPDsAsync(List<AvailableWallPD> availableWallPDs)
        {
            return SendAsync<bool>(HttpMethod.Post, ROUTE_WALLPDS_AVAILABLE, availableWallPDs);
        }

        public Task<RestResult<bool>> UpdateWallPDsParameters(List<WallPDUpdateParamsInformation> wallPDParameters)
        {
            return SendAsync<bool>(HttpMethod.Post, ROUTE_WALLPDS_PARAMETERS, wallPDParameters);
        }

        public Task<RestResult<List<WallPDCertificateRenewalInformation>>> GetWallPDCertifcatesRenewalSummaryAsync()
        {
            return SendAsync<List<WallPDCertificateRenewalInformation>>(HttpMethod.Get, ROUTE_WALLPDS_CERTIFICATES_RENEWAL);
        }

        public Task<RestResult<bool>> ConfirmWallPDCertifcatesRenewalAsync(List<WallPDCertificateRenewalConfirmation> wallPDRenewalConfirmations)
        {
            return SendAsync<bool>(HttpMethod.Post, ROUTE_WALLPDS_CERTIFICATES_RENEWAL_CONFIRM, wallPDRenewalConfirmations);
        }

        #endregion

        #region Jobs

        /// <summary>
        /// Sends the jobs, each tied to the electronic key it programs, if any.
        /// </summary>
        public Task<RestResult<bool>> SendJobsToController(AACode aaCode, string mks, List<Job> jobs)
        {
            List<ControllerJob> controllerJobs = new List<ControllerJob>();
            // A null list throws here, before any request is made. An empty list still sends a
            // POST with an empty JSON array.
            foreach (Job job in jobs)
            {
                ElectronicKey key = job.ElectronicKey;
                // For a job without an electronic key, the F code, group and UID are sent as 0.
                // The status starts as ControllerJobStatus.None, and RemoteCommandData goes as
                // Base64 text, or as an empty string when it is null.
                ControllerJob controllerJob = new ControllerJob(job.ID, job.Type, (byte)aaCode.Value, mks,
                    key == null ? (byte)0 : (byte)key.CLIQFCode, key == null ? 0 : key.CLIQGroup, key == null ? 0 : key.CLIQUID, "",
                    ControllerJobStatus.None, "", null, job.HasAuditTrails, job.LinkedJobs, "",
                    job.RemoteCommandData == null ? "" : Convert.ToBase64String(job.RemoteCommandData));
                controllerJob.JobReason = job.Reason;
                controllerJobs.Add(controllerJob);
            }

            return SendAsync<bool>(HttpMethod.Post, ROUTE_JOBS, controllerJobs);
        }

        /// <summary>
        /// Answers the IDs of the jobs deleted.
        /// </summary>
        public Task<RestResult<List<int>>> DeleteJobsFromController(List<int> jobIds)
        {
            // The IDs are wrapped in ControllerJobsToDeleteInformation rather than sent as a bare
            // list.
            return SendAsync<List<int>>(HttpMethod.Post, ROUTE_JOBS_DELETE, new ControllerJobsToDeleteInformation(jobIds));
        }

        public Task<RestResult<ExecutedJobsInformation>> GetExecutedJobsFromController()
        {
            return SendAsync<ExecutedJobsInformation>(HttpMethod.Get, ROUTE_JOBS_EXECUTED);
        }

        public Task<RestResult<bool>> ClearExecutedJobsFromController(string transactionID)
        {
            // SendAsync serialises whatever body it gets, so the transaction ID goes as a quoted
            // JSON string, not an object; a null ID sends no body at all.
            return SendAsync<bool>(HttpMethod.Post, ROUTE_JOBS_EXECUTED_CLEAR, transactionID);
        }

        public Task<RestResult<List<ControllerJobStatusInformation>>> GetJobStatusesFromController()
        {
            return SendAsync<List<ControllerJobStatusInformation>>(HttpMethod.Get, ROUTE_JOBS_STATUS);
        }

        #endregion

        #region Keys

        public Task<RestResult<List<KeyRemoteUpdatedInformation>>> GetRemoteUpdatedKeys(AACode aaCode, string mks)
        {
            // mks is escaped because it goes into the query string, while the AA code is written
            // as a number: AA code 5 with mks "A B" gives keys/remoteupdated?aaCode=5&mks=A%20B. A
            // null mks throws in EscapeDataString before any request is made.
            return SendAsync<List<KeyRemoteUpdatedInformation>>(HttpMethod.Get, string.Format(ROUTE_KEYS_REMOTE_UPDATED, (byte)aaCode.Value, Uri.EscapeDataString(mks)));
        }

        public Task<RestResult<bool>> SetElectronicKeysForRevalidationAsync(List<RevalidableElectronicKey> revalidableKeys)
        {
            return SendAsync<bool>(HttpMethod.Post, ROUTE_KEYS_REVALIDATION, revalidableKeys);
        }

        public Task<RestResult<bool>> SetElectronicKeyRevalidationInfoAsync(CLIQAACode aaCode, string mks, CLIQAPIFCode fCode, int cliqGroup, int cliqUID, bool revalidable, DateTime endRevalidation, string wallPDTransactionID, string revalidationCommand)
        {
            RevalidableElectronicKey key = new RevalidableElectronicKey(aaCode, mks, fCode, cliqGroup, cliqUID, endRevalidation, wallPDTransactionID, revalidationCommand);
            // bool.ToString gives True or False, so the value is lower-cased to put
            // revalidable=true or revalidable=false in the query. The flag travels only in the
            // query; the other values go in the body.
            return SendAsync<bool>(HttpMethod.Post, string.Format(ROUTE_KEY_REVALIDATION_INFO, revalidable.ToString().ToLowerInvariant()), key);
        }

        public Task<RestResult<RevalidatedKeysControllerInformation>> GetRevalidatedKeysReportAsync()
        {
            return SendAsync<RevalidatedKeysControllerInformation>(HttpMethod.Get, ROUTE_KEYS_REVALIDATED);
        }

        public Task<RestResult<bool>> ConfirmRevalidatedKeysAsync(string transactionID)
        {
            return SendAsync<bool>(HttpMethod.Post, ROUTE_KEYS_REVALIDATED_CONFIRM, transactionID);
        }

        public Task<RestResult<bool>> DeleteRevalidationJobs()
        {
            return SendAsync<bool>(HttpMethod.Post, ROUTE_KEYS_REVALIDATION_DELETE);
        }

        /// <summary>
        /// Sends the key revocation list of the lost and broken keys.
        /// </summary>
        public Task<RestResult<bool>> SendLostKeysAsync(byte[] krlHeader, byte[] krlBody, List<KRLKey> keys)
        {
            KRLData krlData = new KRLData();
            krlData.KRLHeader = krlHeader;
            krlData.KRLBody = krlBody;
            // ToArray copies the list, so changing keys afterwards does not alter the data sent;
            // the header and body arrays are kept by reference. A null list throws before any
            // request is made.
            krlData.KRLKeys = keys.ToArray();
            return SendAsync<bool>(HttpMethod.Post, ROUTE_KEYS_LOST, krlData);
        }

        #endregion

        #region Transport

        /// <summary>
        /// Sends the request to the controller of the current system, at the base address its card
        /// set, or to the given address. A call that gets no answer gives status code 0.
        /// </summary>
        private async Task<RestResult<T>> SendAsync<T>(HttpMethod method, string route, object body = null, string ipAddress = null)
        {
            // The controller is read once per request and captured by the certificate callback
            // below, so the address, port and thumbprints all come from the same record.
            Controller controller = Controller;
            string address = ipAddress ?? controller.IPAddress;
            string baseAddress = ipAddress == null && RestCaller.URLBase != null ? RestCaller.URLBase + "/" : "https://" + address + (string.IsNullOrEmpty(controller.Port) ? "" : ":" + controller.Port) + "/";

            // A new handler is made per request. The HttpClient it is given to disposes it along
            // with the client.
            HttpClientHandler handler = new HttpClientHandler();
            // Acceptance depends only on the certificate's thumbprint matching either of the
            // controller's stored thumbprints, compared without regard to case.
            handler.ServerCertificateCustomValidationCallback = (message, certificate, chain, errors) =>
                string.Equals(certificate.Thumbprint, controller.ServerCertificateThumbprint, StringComparison.OrdinalIgnoreCase)
                || string.Equals(certificate.Thumbprint, controller.ServerGenericCertificateThumbprint, StringComparison.OrdinalIgnoreCase);

            try
            {
                using (HttpClient httpClient = new HttpClient(handler))
                using (HttpRequestMessage request = new HttpRequestMessage(method, baseAddress + route))
                {
                    // Without a body, POST routes such as restart are sent with no content at all.
                    if (body != null)
                    {
                        request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, JSON_MEDIA_TYPE);
                    }

                    // No timeout is set here, so HttpClient's default applies; running past it
                    // throws TaskCanceledException, which is caught below.
                    using (HttpResponseMessage response = await httpClient.SendAsync(request))
                    {
                        string content = await response.Content.ReadAsStringAsync();
                        // The body is read even on failure but is deserialised only on a success
                        // status. An error status or an empty body leaves Data at its default,
                        // null for classes and false for bool, so SendAsync<bool> gives false in
                        // both cases.
                        T data = response.IsSuccessStatusCode && !string.IsNullOrEmpty(content) ? JsonConvert.DeserializeObject<T>(content) : default(T);
                        return new RestResult<T>(response.StatusCode, data);
                    }
                }
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException || ex is JsonException || ex is UriFormatException)
            {
                // Only the four exception types in the filter become status 0. Any other
                // exception, and anything thrown before the try, such as a missing controller,
                // reaches the caller.
                LogManager.LogRemoteError(route + ": " + ex.Message);
                // Status code 0 lets callers tell a request that got no answer apart from one that
                // returned an HTTP error code.
                return new RestResult<T>(0, default(T));
            }
        }

        #endregion
    }
}
