/*
 * Builds controller-side payloads and keeps the local record in step with a remote controller's
 * reported status. The platform-trust helper packs an IV, OIDs and a fixed expiry into a padded
 * block and returns it AES-CBC encrypted as Base64. The remote PD helpers decrypt stored
 * certificates with a status code and hand the text to the ICLIQAPIRemotePD service.
 * GetControllerStatusAsync locks an unlocked controller and then runs software, APT, wall PD and
 * lost-key updates in sequence. It then renews certificates and refreshes the stored IP address
 * from the same status result.
 */
using ElvoTor.RestUtils;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Context;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.RemoteController;
using ElvoTor.Services;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Actions.Base;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows;
using Newtonsoft.Json;
using ElvoTor.DataModel.SubModel.AuditTrails;
using System.Text;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.CLIQApi;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.Utils;
using ElvoTor.Utils.Security;
using ElvoTor.Utils.Arrays;
using ElvoTor.CLIQApi.Exceptions;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.DataModel;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.Logging;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Net.Http;
using ElvoTor.Types.Jobs;
using System.IO.Compression;
using ElvoTor.Types.CLIQ;
using System.Windows.Media.Animation;
using System.Security.Cryptography.X509Certificates;
using ElvoTor.CLIQApi.Utils.Encryption;


namespace ElvoTor.Actions
{
    /// <summary>
    /// All actions related to the controller.
    /// </summary>
    public partial class ControllerActions : ActionsBase, IControllerActions
    {
        #region Private methods

        /// <summary>
        /// Generates the encrypted platform trust APDU.
        /// </summary>
        /// <param name="platformTrustType">Type of the platform trust.</param>
        /// <param name="accessRightsExtensionOID">The access rights extension oid.</param>
        /// <param name="fCode">The function code.</param>
        /// <param name="platformID">The platform id.</param>
        /// <param name="statusCode">The status code.</param>
        /// <param name="notValidAfter">The expiry date.</param>
        /// <param name="certificateOID">The certificate oid.</param>
        /// <param name="key">The encryption key.</param>
        private string GenerateEncryptedPlatformTrustAPDU(CLIQAACode platformTrustType, string accessRightsExtensionOID,
            CLIQAPIFCode fCode, int platformID, int statusCode, DateTime notValidAfter, string certificateOID, ProtectedBytes key)
        {
            // Collaborators are created per call, and the CLIQ API is resolved only to read its
            // encryption setting further down.
            CLIQDateTime clidate = new CLIQDateTime();
            ICLIQAPI cliqAPI = ServiceLocator.Current.GetService<ICLIQAPI>();
            ArrayUtils arrayUtils = new ArrayUtils();

            // Starts empty so that every piece below, including the IV, is added through the same
            // append call.
            byte[] encryptedPayload = new byte[0];
            // The IV is put at the front of the payload and is also given to the encrypter, so the
            // same 16 bytes both seed CBC and travel inside the block.
            byte[] initialVector = new CLIQAPIRandomKeyGenerator().GenerateRandomKey(16); // Random 16 byte array of data encryption
            byte[] accessRightsExtensionOIDbyte = Encoding.ASCII.GetBytes(accessRightsExtensionOID + "."); // "." is a separator between the 2 OID
            // A fixed far-future expiry is encoded here instead of notValidAfter, because the APDU
            // carries it as separate CLIQ date and time fields.
            DateTime controllerCertificateExpiry = new DateTime(2150, 12, 31, 23, 59, 0); // this value cannot be put under this.notValidAfter directly , since in the APDU we have a timestamp
            // BitConverter yields the date and time values in the machine's byte order, so their
            // field widths follow whatever types GetCLIQDate and GetCLIQTime return.
            byte[] dateExpiration = BitConverter.GetBytes(clidate.GetCLIQDate(controllerCertificateExpiry));
            byte[] timeExpiration = BitConverter.GetBytes(clidate.GetCLIQTime(controllerCertificateExpiry));
            byte[] certificateOIDByte = Encoding.ASCII.GetBytes(certificateOID); // Oid of the certificates distributed by platform owner

            // Each call combines one piece with the payload built so far, in this sequence: IV,
            // access rights OID plus separator, expiry date, expiry time, certificate OID.
            encryptedPayload = arrayUtils.AppendArrayToArray(initialVector, encryptedPayload);
            encryptedPayload = arrayUtils.AppendArrayToArray(accessRightsExtensionOIDbyte, encryptedPayload);
            encryptedPayload = arrayUtils.AppendArrayToArray(dateExpiration, encryptedPayload);
            encryptedPayload = arrayUtils.AppendArrayToArray(timeExpiration, encryptedPayload);
            encryptedPayload = arrayUtils.AppendArrayToArray(certificateOIDByte, encryptedPayload);

            // Padding always brings the length up to a multiple of the 16-byte block size and
            // always adds at least one byte.
            int modulo = encryptedPayload.Length % 16;
            int paddingLength = 0;

            // For example, a 45-byte payload gives modulo 13 and paddingLength 3. A 48-byte
            // payload gives modulo 0 and paddingLength 16, so a whole extra block is added.
            paddingLength = 16 - modulo;

            // Zero bytes fill every padding position except the last; paddingLength is 1 to 16, so
            // this array holds 0 to 15 bytes.
            byte[] padding = new byte[paddingLength - 1];
            byte[] paddingLenghtByte = new byte[1];
            paddingLenghtByte[0] = (byte)paddingLength;

            encryptedPayload = arrayUtils.AppendArrayToArray(padding, encryptedPayload);

            // The final byte stores the padding count, so the receiver can strip it. In the
            // 45-byte example, two zero bytes plus a byte of value 3 give 48 bytes.
            encryptedPayload = arrayUtils.AppendArrayToArray(paddingLenghtByte, encryptedPayload);
            // Both branches build an AES-CBC encrypter from the protected key and the same IV, so
            // the configured method does not change the output here.
            if (cliqAPI.Settings.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
            {
                CLIQAPIEncrypter encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES,
                    CLIQAPIEncryptionMode.CBC, key.GetData());
                encrypter.SetInitialVector(initialVector);
                encryptedPayload = encrypter.Encrypt(encryptedPayload);
            }
            else
            {
                CLIQAPIEncrypter encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES,
                    CLIQAPIEncryptionMode.CBC, key.GetData());
                encrypter.SetInitialVector(initialVector);
                encryptedPayload = encrypter.Encrypt(encryptedPayload);
            }


            // The ciphertext is returned as Base64 so it can be embedded as text.
            return Convert.ToBase64String(encryptedPayload); ;


        }

        /// <summary>
        /// Generates the json for the parameters field of remote PD configuration.
        /// </summary>
        /// <param name="statusCode">The status code.</param>
        /// <param name="platformId">The platform id.</param>
        /// <param name="remotePD">The remote pd.</param>
        /// <param name="controller">The controller holding the company CA cert.</param>
        private string GenerateRemotePDConfigParameters(int statusCode, int platformId, RemotePD remotePD, Controller controller)
        {
            ICLIQAPIRemotePD cliqAPIRemotePDService = ServiceLocator.Current.GetService<ICLIQAPIRemotePD>();

            // The company CA certificate stored on the controller is decrypted with the status
            // code before being read as text.
            ProtectedBytes companyCACertProtectedBytes = cliqAPIRemotePDService.DecryptWallPDCertificate(statusCode, new ProtectedBytes(controller.CertificateCA));

            string companyCACertEncrypted = Encoding.ASCII.GetString(companyCACertProtectedBytes.GetData());

            // The remote PD's private certificate and public certificate are decrypted the same
            // way. All three results are decoded as ASCII, so non-ASCII bytes would not
            // round-trip.
            ProtectedBytes companyCACertProtectedBytesRemotePrivateKey = cliqAPIRemotePDService.DecryptWallPDCertificate(statusCode, new ProtectedBytes(remotePD.WallPDCertificatePrivate));

            string remotePDPrivateCert = Encoding.ASCII.GetString(companyCACertProtectedBytesRemotePrivateKey.GetData());

            ProtectedBytes companyCACertProtectedBytesRemote = cliqAPIRemotePDService.DecryptWallPDCertificate(statusCode, new ProtectedBytes(remotePD.WallPDCertificate));

            string remotePDCertEncrypted = Encoding.ASCII.GetString(companyCACertProtectedBytesRemote.GetData());

            // A fresh service lookup builds the final parameters JSON from the remote PD, the
            // platform id and the three decoded certificate strings.
            return ServiceLocator.Current.GetService<ICLIQAPIRemotePD>().GenerateRemotePDConfigParameters(remotePD, platformId, companyCACertEncrypted, remotePDPrivateCert, remotePDCertEncrypted);
        }

        /// <summary>
        /// Generates the json for the parameters field of remote PD
        /// renewal certificate.
        /// </summary>
        /// <param name="statusCode">The status code.</param>
        /// <param name="remotePD">The remote pd.</param>
        /// <param name="remotePDCert">The remote pd cert.</param>
        /// <param name="companyCACert">The company CA cert.</param>
        private string GenerateRemotePDCertificateRenewalParameters(int statusCode, RemotePD remotePD, string remotePDCert, string companyCACert)
        {
            // Pure delegation: statusCode is not used, and the certificates are passed through
            // unchanged.
            return ServiceLocator.Current.GetService<ICLIQAPIRemotePD>().GenerateRemotePDRenewalCertificateParameters(remotePD, remotePDCert, companyCACert);
        }

        /// <summary>
        /// Check if Private or non-routeable IP
        /// </summary>
        private bool IsPrivate(IPAddress address)
        {
            // The check looks only at the first dotted part of the address text. An address whose
            // text has no dot, such as IPv6 text, is compared as a whole string.
            string[] splittedIP = address.ToString().Split('.');

            // Any address starting 10, 192 or 172 returns true, whatever its second octet; every
            // other first octet returns false.
            if (splittedIP[0] == "10")
            {
                return true;
            }

            if(splittedIP[0] == "192")
            {
                return true;
            }

            if (splittedIP[0] == "172")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Queues a read-audit-trail job for the key and starts sending pending key jobs to the
        /// controller. Returns false if a read is already with the controller or if any step
        /// throws; otherwise returns true.
        /// </summary>
        private bool GetAuditTrailFilterFromKey(ElectronicKey electronicKey, DateTime auditTrailSearchTime)
        {
            try
            {
                ////audit trail getting from key for all possible audit trails
                JobExtraDataAuditTrailFilter auditTrailFilter = null;

                // DateTime.MinValue means no start time was given, so the filter is built with its
                // default constructor.
                if (auditTrailSearchTime == DateTime.MinValue)
                {
                    auditTrailFilter = new JobExtraDataAuditTrailFilter();                                                                                                       
                }

                else
                {
                    // Otherwise the search window runs one year from the given time, for example
                    // from 1 March to 1 March of the next year.
                    auditTrailFilter = new JobExtraDataAuditTrailFilter(auditTrailSearchTime, auditTrailSearchTime.AddYears(1));
                }

                var jobActions = ServiceLocator.Current.GetService<IJobActions>();

                //remove outdated Read AT jobs
                Job keyAuditTrailJob = ServiceLocator.Current.GetService<IDynamicKeyJobsService>().GetDynamicKeyJob(
                        electronicKey.IDSystem,
                        electronicKey.ID,
                        JobType.AuditTrail,
                        JobReason.ReadAuditTrail);

                // At most one existing dynamic read-audit-trail job for this key and system is
                // looked up, so it can be replaced or used to block a duplicate request.
                if (keyAuditTrailJob != null)
                {
                    // A job already sent to the controller is left in place; the user is informed
                    // and no new job is made.
                    if(keyAuditTrailJob.Status == JobStatus.SentToController)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager["KEY_ALREADY_PENDING_AUDIT_TRAIL"]);
                        return false;
                    }

                    // An existing job not yet sent is deleted before the new one is created, so
                    // only the latest filter stays queued.
                    ServiceLocator.Current.GetService<IDynamicKeyJobsService>().DeleteJob(keyAuditTrailJob);

                    jobActions.CreateElectronicKeyReadAuditTrailJob(electronicKey, JobType.AuditTrail, JobReason.ReadAuditTrail, auditTrailFilter.Serialize());
                }
                else
                {
                    jobActions.CreateElectronicKeyReadAuditTrailJob(electronicKey, JobType.AuditTrail, JobReason.ReadAuditTrail, auditTrailFilter.Serialize());
                }

                //sending job to controller
                ObservableCollection<Job> allJobs = ServiceLocator.Current.GetService<IDynamicKeyJobsService>().GetKeyJobsNotInControllerByKey(electronicKey, true);
                // The returned task is stored but not awaited, so true is returned without waiting
                // for the send to complete.
                var send = ServiceLocator.Current.GetService<IControllerActions>().SendJobsToControllerAsync(allJobs, false);

                return true;
            }
            catch (Exception ex)
            {
                // Any exception is logged and reported as false rather than propagated.
                LogManager.LogException(ex);
                return false;
            }
        }
        #endregion

        #region Remote controller actions
        /// <summary>
        /// Fetches the controller's status and, on an OK response, brings the controller and the
        /// local record in line with it. On any other response it returns an all-false, zero,
        /// empty-string status.
        /// </summary>
        public async Task<ControllerStatus> GetControllerStatusAsync()
        {
            LogManager.LogRemote("START_SYNC_INSERT_KEY");

            IControllersService controllerService = ServiceLocator.Current.GetService<IControllersService>();

            // The stored controller for the current system is loaded up front, because it is
            // updated by several of the steps below.
            var controller = controllerService.GetControllerBySystem(ProgramContext.Current.System.CurrentSystem.ID);

            RestResult<ControllerStatus> result = await controllerService.GetControllerStatusAsync();

            LogManager.LogRemote("STATUS_CODE_RESULT" + result.StatusCode);

            // Check if the response from the controller is ok
            if (result.IsOK())
            {
                // The follow-up steps run only when the controller reports itself unlocked and
                // LockController then succeeds.
                if(result.Data.Locked == false)
                {
                    LogManager.LogRemote("LOCKING_CONTROLLER");
                    if (await LockController())
                    {
                        // The returned status is marked locked to match the lock just taken.
                        result.Data.Locked = true;

                        //check if needed to update the version of the software
                        if (await UpdateControllerSoftwareIfNeeded(false) == ControllerSoftwareUpdateResult.Done)
                        {
                            // The last-check time is saved only when the software update result is
                            // Done.
                            controller.LastControllerCheck = DateTime.Now;
                            controllerService.UpdateController(controller);
                        }
                        //check if needed to update the version of the APT package
                        await UpdateControllerAptPackIfNeeded();

                        //fill in remote pd list
                        await SetAvailableWallPDsAsync();

                        //Send all the known lost & broken keys to the controller
                        await SendLostKeysAsync(new List<ElectronicKey>(ServiceLocator.Current.GetService<IElectronicKeysService>().GetLostBrokenElectronicKeysBySystem(controller.IDSystem)));
                    }
                }

                //Handle renewal of controller certificate stuff here
                if (result.Data.ControllerCertificateRenewed || result.Data.CLMCertificateRenewed || result.Data.WallPDCertificatesRenewed)
                {
                    // Renewal runs whenever any of the three renewed flags is set, whether or not
                    // the lock was taken above.
                    await RenewCertificatesAsync(result, controller);
                }

                //check controller IP address
                if (string.IsNullOrEmpty(result.Data.IPAddress) == false)
                {
                    // The stored IP is overwritten only when the controller reports a non-empty
                    // address that differs from it, avoiding needless saves.
                    if(result.Data.IPAddress != controller.IPAddress)
                    {
                        controller.IPAddress = result.Data.IPAddress;
                        controllerService.UpdateController(controller);
                    }
                }

                return result.Data;
            }
            else
            {
                // The constructor arguments are placeholders for a failed call; callers can tell
                // this case apart only by the field values.
                return new ControllerStatus(false, false, 0, "", false, false, false, "");
            }
        }
        #endregion
    }
}
