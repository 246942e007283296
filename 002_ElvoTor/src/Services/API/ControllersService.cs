/*
 * Exposes controller operations as async methods that mostly run one Transceiver call through
 * Task.Run and return its RestResult unchanged. Two of them first check that a controller is
 * available and return an error result without contacting the transceiver when it is not. The
 * private helpers support software updates: they compare the controller's version with a given
 * major/minor pair, and they read a software file into Base64 with a SHA-256 hash that can later
 * be checked against received content. Other helpers parse command files laid out as a one-byte
 * name length, the name, a four-byte original length and a protected body. InternalLoadData caches
 * the single controller entity behind the DataLoaded flag, and CalculateDSTInfo fills the
 * _dstSummer and _dstWinter fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Threading.Tasks;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.RestUtils;
using ElvoTor.RestUtils.ControllerAPI;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.Arrays;
using ElvoTor.Utils.DST;
using ElvoTor.Utils.Security;
using ElvoTor.Types.CLIQ;

namespace ElvoTor.Services.API
{
    internal sealed partial class ControllersService : DataServiceBase<Controller, int>, IControllersService
    {
        public async Task<RestResult<bool>> SendJobsToController (
            AACode aaCode,
            string mks,
            List<Job> selectedSummarizedJobs)
        {
            // The controller is looked up by system code first, so a missing controller yields an
            // error result and the transceiver is never asked to send.
            var controller = Transceiver.GetControllerBySystem(aaCode);

            if (controller == null )
            {
                return RestResult<bool>.Error(Resources.Resources.ControllerServ_ControllerCouldNotBeLoaded);
            }

            // DateTime.Now is local time, and it is passed to the transceiver as the send time of
            // this batch.
            var response = await Task.Run(() => Transceiver.SendJobsToController(controller, DateTime.Now, mks, selectedSummarizedJobs));
            return response;
        }

        public async Task<RestResult<List<int>>> DeleteJobsFromController(List<int> jobIds)
        {
            // Like the other pass-through methods, this runs the transceiver call through Task.Run
            // and returns its RestResult as is, so errors arrive in the result rather than being
            // mapped here.
            var response = await Task.Run(() => Transceiver.DeleteJobsFromController(jobIds));
            return response;
        }

        public async Task<RestResult<ExecutedJobsInformation>> GetExecutedJobsFromController()
        {
            var response = await Task.Run(() => Transceiver.GetExecutedJobsFromController());
            return response;
        }

        public async Task<RestResult<bool>> ClearExecutedJobsFromController(string transactionID)
        {
            var response = await Task.Run(() => Transceiver.ClearExecutedJobsFromController(transactionID));
            return response;
        }

        public async Task<RestResult<List<ControllerJobStatusInformation>>> GetJobStatusesFromController ()
        {
            // LoadData decides availability; when it returns false, the caller gets a
            // not-available error and no status request is made.
            var controllerExists = LoadData(CliqAACode);

            if (!controllerExists)
            {
                var errorResponse = RestResult<List<ControllerJobStatusInformation>>.Error(Resources.Resources.ManagerMainViewModel_ControllerNotAvailable);
                return errorResponse;
            }

            var response = await Task.Run(() => Transceiver.GetJobStatusesFromController());
            return response;
        }

        public async Task<RestResult<List<KeyRemoteUpdatedInformation>>> GetRemoteUpdatedKeys(AACode aaCode, string mks)
        {
            var response = await Task.Run(() => Transceiver.GetRemoteUpdatedKeys(aaCode, mks));
            return response;
        }

        public async Task<RestResult<bool>> SetElectronicKeysForRevalidationAsync(List<RevalidableElectronicKey> revalidableKeys)
        {
            var response = await Task.Run(() => Transceiver.SetElectronicKeysForRevalidationAsync(revalidableKeys));
            return response;
        }

        public async Task<RestResult<bool>> SetElectronicKeyRevalidationInfoAsync(
            CLIQAACode aaCode,
            string mks,
            CLIQAPIFCode fCode,
            int cliqGroup,
            int cliqUID,
            bool revalidable,
            DateTime endRevalidation,
            string wallPDTransactionID,
            string revalidationCommand)
        {
            // All nine arguments are forwarded unchanged and in the same order; nothing is
            // validated at this level.
            var response = await Task.Run(() => Transceiver.SetElectronicKeyRevalidationInfoAsync(
                aaCode,
                mks,
                fCode,
                cliqGroup,
                cliqUID,
                revalidable,
                endRevalidation,
                wallPDTransactionID,
                revalidationCommand));

            return response;
        }

        public async Task<RestResult<RevalidatedKeysControllerInformation>> GetRevalidatedKeysReportAsync()
        {
            var response = await Task.Run(() => Transceiver.GetRevalidatedKeysReportAsync());
            return response;
        }

        public async Task<RestResult<bool>> ConfirmRevalidatedKeysAsync(string transactionID)
        {
            var response = await Task.Run(() => Transceiver.ConfirmRevalidatedKeysAsync(transactionID));
            return response;
        }

        public async Task<RestResult<bool>> DeleteRevalidationJobs()
        {
            var response = await Task.Run(() => Transceiver.DeleteRevalidationJobs());
            return response;
        }

        public async Task<RestResult<bool>> SendLostKeysAsync(byte[] krlHeader, byte[] krlBody, List<KRLKey> keys)
        {
            var response = await Task.Run(() => Transceiver.SendLostKeysAsync(krlHeader, krlBody, keys));
            return response;
        }

        private void InternalLoadData(int systemCode)
        {
            // Once loaded, later calls return at once, so the cached controller is not refreshed
            // until DataLoaded is cleared elsewhere.
            if (DataLoaded)
            {
                return;
            }

            try
            {
                LoadingData = true;

                LogManager.LogTechnical (CLMLogRes.CLM_61000);
                var controller = Transceiver.GetControllerBySystem(systemCode);
                LogManager.LogTechnical (CLMLogRes.CLM_61001);

                // Clearing before adding keeps exactly one controller entity in the cache.
                ClearEntities();

                AddEntity(controller);

                LogManager.LogTechnical (CLMLogRes.CLM_61002);

                // DataLoaded is set only after every step succeeds, so an exception from the
                // transceiver leaves it false and the load can be retried.
                DataLoaded = true;
            }
            finally
            {
                // The finally block resets LoadingData even when the lookup throws; the exception
                // itself still propagates to the caller.
                LoadingData = false;
            }
        }

        private async Task<bool> PerformUpdateAsync (
            string controllerSoftwarePath,
            int currentMajorVersion,
            int currentMinorVersion)
        {
            // A false from CheckVersionAsync covers both an up-to-date controller and a failed
            // version read, and both cases return true here.
            if (!await CheckVersionAsync(controllerSoftwarePath, currentMajorVersion, currentMinorVersion))
            {
                // Nothing to do. All is fine
                return true;
            }

            var softwareFileInfo = GetSoftwareFileInfoFromFile(controllerSoftwarePath);

            // The file info is handed on as built, which includes the null that
            // GetSoftwareFileInfoFromFile returns on any read failure.
            if (!await UpdateSoftwareFileInfo(softwareFileInfo))
            {
                // Ops there was an error sending it... let's just forget about it
                return false;
            }

            return true;
        }

        private async Task<bool> CheckVersionAsync (string controllerSoftwarePath, int currentMajorVersion, int currentMinorVersion)
        {
            ControllerVersion controllerVersion = null;

            // Get controller software version from controller
            var restResult = await GetControllerSoftwareVersionAsync();

            // On a failed REST call the version stays null, and the check below turns that into
            // false, meaning no update.
            if (restResult.Success)
            {
                controllerVersion = restResult.Result;
            }

            if (controllerVersion == null)
            {
                // Ops there was an error getting the version... let's just forget about it for the moment
                return false;
            }

            var olderVersion = IsControllerOlderThanCLM(
                controllerVersion, 
                currentMajorVersion,
                currentMinorVersion);

            return olderVersion;
        }


        /// <summary>
        /// The major version decides first and the minor is compared only when the majors are
        /// equal. For example, controller 3.3 against 3.4 gives true, 4.0 against 3.9 gives false
        /// at the major check, and 3.4 against 3.4 gives false.
        /// </summary>
        private bool IsControllerOlderThanCLM(
            ControllerVersion controllerVersion,
            int currentMajorVersion,
            int currentMinorVersion)
        {
            // Controller     = 3.3  CLM = 3.4
            if (controllerVersion.MajorVersion < currentMajorVersion)
            {
                return true;
            }

            // Controller  = 3.5 CLM = 3.4
            if (controllerVersion.MajorVersion > currentMajorVersion)
            {
                return false;
            }

            // 3.4  -> 3.5
            if (controllerVersion.MinorVersion < currentMinorVersion)
            {
                return true;
            }

            // Same Version or Controller Version is Newer
            return false;
        }

        private ControllerSoftwareFileInfo GetSoftwareFileInfoFromFile(string fullFilePath)
        {
            try
            {
                var softwareFileInfo = new ControllerSoftwareFileInfo();

                using (FileStream fileStream = new FileStream(fullFilePath, FileMode.Open, FileAccess.Read))
                {
                    // The whole file is read into memory in one buffer, sized from the stream
                    // length.
                    byte[] fileContent = new byte[fileStream.Length];

                    // A short read returns null rather than building info from a partial buffer.
                    if (fileStream.Read(fileContent, 0, fileContent.Length) != fileContent.Length)
                    {
                        return null;
                    }

                    softwareFileInfo.Filename = Path.GetFileName(fullFilePath);
                    softwareFileInfo.OriginalSize = (int)fileStream.Length;
                    // Content holds the Base64 text, while OriginalSize is the raw byte count. A
                    // 3000-byte file gives OriginalSize 3000 and 4000 Base64 characters.
                    softwareFileInfo.Content = Convert.ToBase64String(fileContent);

                    using (SHA256 mySHA256 = SHA256.Create())
                    {
                        // The hash is taken over the raw bytes, not over the Base64 text, and
                        // CheckFileContentIntegrity compares against it in the same way.
                        softwareFileInfo.FileHash = mySHA256.ComputeHash(fileContent);
                    }
                }

                return softwareFileInfo;
            }
            catch
            {
                // Any exception, such as a missing file or denied access, is turned into a null
                // result.
                return null;
            }
        }

        private void CalculateDSTInfo()
        {
            // Both transition fields are set together: both are filled when the local zone has
            // daylight saving and both are null when it does not.
            if (TimeZoneInfo.Local.SupportsDaylightSavingTime)
            {
                _dstSummer = (new DSTUtils()).GetNextSummerTransition();
                _dstWinter = (new DSTUtils()).GetNextWinterTransition();
            }
            else
            {
                _dstSummer = null;
                _dstWinter = null;
            }
        }

        /// <summary>
        /// A new ControllerSoftwareProtector is created on every call, and no protector state is
        /// kept between calls.
        /// </summary>
        private byte[] ProtectData (byte[] data)
        {
            var controllerSoftwareSecurityUtils = new ControllerSoftwareProtector();
            return controllerSoftwareSecurityUtils.ProtectForSendingToController(data);
        }

        private ControllerSoftwareFileInfoForCLM GetSoftwareFileInfoByFilename (string filename, ControllerSoftwareFileInfoForCLM[] softwareFileInfoArray)
        {
            // This is a linear search with an exact, case-sensitive filename match. It returns the
            // first match, or null when none is found.
            for (int i = 0, l = softwareFileInfoArray.Length; i < l; i++)
            {
                if (softwareFileInfoArray[i].Filename == filename)
                {
                    return softwareFileInfoArray[i];
                }
            }

            return null;
        }

        private byte[] UnprotectData(byte[] data)
        {
            var controllerSoftwareSecurityUtils = new ControllerSoftwareProtector();
            return controllerSoftwareSecurityUtils.UnprotectForReceivingFromController(data);
        }

        private bool CheckFileContentIntegrity (byte[] fileContent, ControllerSoftwareFileInfo softwareFileInfo)
        {
            var arrayUtils = new ArrayUtils();

            // Null or empty content is rejected before hashing, so an empty payload never passes
            // even if the stored hash were that of empty input.
            if (fileContent == null)
            {
                return false;
            }

            if (fileContent.Length == 0)
            {
                return false;
            }

            byte[] hash = null;

            using (SHA256 mySHA256 = SHA256.Create())
            {
                hash = mySHA256.ComputeHash(fileContent);
            }

            // SHA-256 is recomputed over the received bytes and compared with the FileHash
            // recorded when the file info was built.
            return arrayUtils.CompareArrays(hash, softwareFileInfo.FileHash);
        }

        /// <summary>
        /// This has the same first-match linear search as the other overload, with the parameters
        /// in reverse order.
        /// </summary>
        private ControllerSoftwareFileInfoForCLM GetSoftwareFileInfoByFilename(ControllerSoftwareFileInfoForCLM[] softwareFileInfos, string filename)
        {
            for (int i = 0, l = softwareFileInfos.Length; i<l; i++)
            {
                if (softwareFileInfos[i].Filename == filename)
                {
                    return softwareFileInfos[i];
                }
            }

            return null;
        }

        private string GetCommandFileName(string fullFilePath)
        {
            try
            {
                using (FileStream fileStream = new FileStream(fullFilePath, FileMode.Open, FileAccess.Read))
                {
                    // The first byte of the file gives the filename length, so names are limited
                    // to 255 bytes and are decoded as UTF-8.
                    var lengthFilenameLength = fileStream.ReadByte();
                    byte[] filenameBytes = new byte[lengthFilenameLength];
                    var byteCountRead = fileStream.Read(filenameBytes, 0, lengthFilenameLength);

                    return System.Text.Encoding.UTF8.GetString(filenameBytes);
                }
            }
            catch
            {
                return null;
            }
        }

        private byte[] GetControllerCommandFileContent(string fullFilePath)
        {
            try
            {
                using (FileStream fileStream = new FileStream(fullFilePath, FileMode.Open, FileAccess.Read))
                {
                    // The layout is read in order: one length byte, the filename bytes, four bytes
                    // of original length, and then the protected body up to the end of the file.
                    var lengthFilenameLength = fileStream.ReadByte();
                    byte[] filenameBytes = new byte[lengthFilenameLength];

                    var byteCountRead = fileStream.Read(filenameBytes, 0, lengthFilenameLength);

                    byte[] originalContentLength = new byte[4];
                    byteCountRead = fileStream.Read(originalContentLength, 0, 4);

                    // BitConverter reads the four length bytes in the machine's byte order.
                    int originalLength = BitConverter.ToInt32(originalContentLength, 0);

                    // The body size is whatever follows the header. For example, a 100-byte file
                    // with a 10-byte name leaves 100 - (1 + 10 + 4) = 85 protected bytes.
                    byte[] protectedContent = new byte[fileStream.Length - (1 + lengthFilenameLength + 4)];
                    byteCountRead = fileStream.Read(protectedContent, 0, protectedContent.Length);

                    var controllerSoftwareSecurityUtils = new ControllerSoftwareProtector();
                    var unprotectedBody = controllerSoftwareSecurityUtils.UnprotectGeneralSoftwareControllerLayer(
                        protectedContent);

                    var arrayUtils = new ArrayUtils();
                    // Slice is called with start 0 and the stored original length, so the returned
                    // content is cut to the size recorded in the header rather than the size of
                    // the unprotected buffer.
                    unprotectedBody = arrayUtils.Slice(unprotectedBody, 0, originalLength);

                    return unprotectedBody;
                }
            }
            catch
            {
                // Any failure while reading or unprotecting, including a malformed header, returns
                // null instead of throwing.
                return null;
            }
        }
    }
}
