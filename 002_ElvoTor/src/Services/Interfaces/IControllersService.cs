namespace ElvoTor.Services.Interfaces
{
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Net;
    using System.Threading.Tasks;
    using ElvoTor.CLIQApi.Types;
    using ElvoTor.CLIQ.CLIQObjects;
    using ElvoTor.DataModel;
    using ElvoTor.RemoteController.DataModel;
    using ElvoTor.RestUtils;
    using ElvoTor.Services.Base;
    using ElvoTor.Types.CLIQ;

    /// <summary>
    /// IControllersService
    /// </summary>
    public interface IControllersService
    {
        /// <summary>
        /// Gets or sets a value indicating whether DataLoaded
        /// </summary>
        bool DataLoaded { get; set; }

        /// <summary>
        /// GetControllerBySystem
        /// </summary>
        /// <param name="idSystem">The idSystem<see cref="int"/></param>
        /// <returns>The <see cref="Controller"/></returns>
        Controller GetControllerBySystem(int idSystem);

        /// <summary>
        /// UpdateController
        /// </summary>
        /// <param name="controller">The controller<see cref="Controller"/></param>
        void UpdateController(Controller controller);

        /// <summary>
        /// CreateController
        /// </summary>
        /// <param name="controller">The controller<see cref="Controller"/></param>
        void CreateController(Controller controller);

        /// <summary>
        /// Reset
        /// </summary>
        /// <param name="idSystem">The idSystem<see cref="int"/></param>
        /// <param name="forceReload">The forceReload<see cref="bool"/></param>
        void Reset(int idSystem, bool forceReload);

        /// <summary>
        /// UpdateControllerSoftwareIfNeeded
        /// </summary>
        /// <returns>The <see cref="Task"/></returns>
        Task<ControllerSoftwareUpdateResult> UpdateControllerSoftwareIfNeeded();

        /// <summary>
        /// UpdateControllerAptPackIfNeeded
        /// </summary>
        /// <returns>The <see cref="Task"/></returns>
        Task<ControllerSoftwareUpdateResult> UpdateControllerAptPackIfNeeded();

        /// <summary>
        /// GetControllerStatusAsync
        /// </summary>
        /// <returns>The <see cref="Task{RestResult{ControllerStatus}}"/></returns>
        Task<RestResult<ControllerStatus>> GetControllerStatusAsync();

        /// <summary>
        /// GetControllerVersionAsync
        /// </summary>
        /// <returns>The <see cref="Task{RestResult{ControllerVersion}}"/></returns>
        Task<RestResult<ControllerVersion>> GetControllerVersionAsync();

        /// <summary>
        /// GetControllerAptPackVersionAsync
        /// </summary>
        /// <returns>The <see cref="Task{RestResult{ControllerVersion}}"/></returns>
        Task<RestResult<ControllerVersion>> GetControllerAptPackVersionAsync();

        /// <summary>
        /// LockControllerAsync
        /// </summary>
        /// <param name="aaCode">The aaCode<see cref="byte"/></param>
        /// <param name="mks">The mks<see cref="string"/></param>
        /// <returns>The <see cref="Task{RestResult{LockControllerResult}}"/></returns>
        Task<RestResult<LockControllerResult>> LockControllerAsync(byte aaCode, string mks);

        /// <summary>
        /// LockControllerConfirmedAsync
        /// </summary>
        /// <param name="aaCode">The aaCode<see cref="byte"/></param>
        /// <param name="mks">The mks<see cref="string"/></param>
        /// <returns>The <see cref="Task{RestResult{bool}}"/></returns>
        Task<RestResult<bool>> LockControllerConfirmedAsync(byte aaCode, string mks);

        /// <summary>
        /// RestartControllerAsync
        /// </summary>
        /// <returns>The <see cref="Task"/></returns>
        Task RestartControllerAsync();

        /// <summary>
        /// RestartControllerAfterRenewalAsync
        /// </summary>
        /// <returns>The <see cref="Task"/></returns>
        Task RestartControllerAfterRenewalAsync();

        /// <summary>
        /// AutodiscoverControllerAsync
        /// </summary>
        /// <param name="ipAddress">The ipAddress<see cref="IPAddress"/></param>
        /// <returns>The <see cref="Task{bool}"/></returns>
        Task<bool> AutodiscoverControllerAsync(IPAddress ipAddress);

        /// <summary>
        /// GetControllerCertifcateRenewalInformationAsync
        /// </summary>
        /// <returns>The <see cref="Task{RestResult{ControllerCertificateRenewalInformation}}"/></returns>
        Task<RestResult<ControllerCertificateRenewalInformation>> GetControllerCertifcateRenewalInformationAsync();

        /// <summary>
        /// GetCLMCertifcateRenewalInformationAsync
        /// </summary>
        /// <returns>The <see cref="Task{RestResult{CLMCertificateRenewalInformation}}"/></returns>
        Task<RestResult<CLMCertificateRenewalInformation>> GetCLMCertifcateRenewalInformationAsync();

        /// <summary>
        /// GetWallPDCertifcatesRenewalSummaryAsync
        /// </summary>
        /// <returns>The <see cref="Task{RestResult{List{WallPDCertificateRenewalInformation}}}"/></returns>
        Task<RestResult<List<WallPDCertificateRenewalInformation>>> GetWallPDCertifcatesRenewalSummaryAsync();

        /// <summary>
        /// ConfirmControllerCertifcateRenewalAsync
        /// </summary>
        /// <returns>The <see cref="Task{RestResult{bool}}"/></returns>
        Task<RestResult<bool>> ConfirmControllerCertifcateRenewalAsync();

        /// <summary>
        /// ConfirmCLMCertifcateRenewalAsync
        /// </summary>
        /// <returns>The <see cref="Task{RestResult{bool}}"/></returns>
        Task<RestResult<bool>> ConfirmCLMCertifcateRenewalAsync();

        /// <summary>
        /// GetControllerLogs
        /// </summary>
        /// <returns>The <see cref="Task{RestResult{ControllerSoftwareFileInfoForCLM}}"/></returns>
        Task<RestResult<ControllerSoftwareFileInfoForCLM>> GetControllerLogs();

        /// <summary>
        /// ResetControllerToFactorySettings
        /// </summary>
        /// <returns>The <see cref="Task"/></returns>
        Task ResetControllerToFactorySettings();

        /// <summary>
        /// GetWallPDsStatusAsync
        /// </summary>
        /// <returns>The <see cref="Task{RestResult{List{WallPDStatus}}}"/></returns>
        Task<RestResult<List<WallPDStatus>>> GetWallPDsStatusAsync();

        /// <summary>
        /// GetWallPDCertificatesAsync
        /// </summary>
        /// <param name="aaCode">The aaCode<see cref="byte"/></param>
        /// <param name="mks">The mks<see cref="string"/></param>
        /// <param name="group">The group<see cref="int"/></param>
        /// <param name="uid">The uid<see cref="int"/></param>
        /// <returns>The <see cref="Task{RestResult{GetWallPDCertificatesResult}}"/></returns>
        Task<RestResult<GetWallPDCertificatesResult>> GetWallPDCertificatesAsync(byte aaCode, string mks, int group, int uid);

        /// <summary>
        /// SetAvailableWallPDsAsync
        /// </summary>
        /// <returns>The <see cref="Task{RestResult{bool}}"/></returns>
        Task<RestResult<bool>> SetAvailableWallPDsAsync(List<AvailableWallPD> availableWallPDs);

        /// <summary>
        /// UpdateWallPDsParameters
        /// </summary>
        /// <returns>The <see cref="Task{RestResult{bool}}"/></returns>
        Task<RestResult<bool>> UpdateWallPDsParameters(List<WallPDUpdateParamsInformation> wallPDParameters);

        /// <summary>
        /// ConfirmWallPDCertifcatesRenewalAsync
        /// </summary>
        /// <param name="wallPDRenewalConfirmations">The wallPDRenewalConfirmations<see cref="List{WallPDCertificateRenewalConfirmation}"/></param>
        /// <returns>The <see cref="Task{RestResult{bool}}"/></returns>
        Task<RestResult<bool>> ConfirmWallPDCertifcatesRenewalAsync(List<WallPDCertificateRenewalConfirmation> wallPDRenewalConfirmations);

        /// <summary>
        /// SendJobsToController
        /// </summary>
        /// <param name="aaCode">The aaCode<see cref="AACode"/></param>
        /// <param name="mks">The mks<see cref="string"/></param>
        /// <param name="selectedSummarizedJobs">The selectedSummarizedJobs<see cref="List{Job}"/></param>
        /// <returns>The <see cref="Task{RestResult{bool}}"/></returns>
        Task<RestResult<bool>> SendJobsToController(AACode aaCode, string mks, List<Job> selectedSummarizedJobs);

        /// <summary>
        /// DeleteJobsFromController
        /// </summary>
        /// <param name="jobIds">The jobIds<see cref="List{int}"/></param>
        /// <returns>The <see cref="Task{RestResult{List{int}}}"/></returns>
        Task<RestResult<List<int>>> DeleteJobsFromController(List<int> jobIds);

        /// <summary>
        /// GetExecutedJobsFromController
        /// </summary>
        /// <returns>The <see cref="Task{RestResult{ExecutedJobsInformation}}"/></returns>
        Task<RestResult<ExecutedJobsInformation>> GetExecutedJobsFromController();

        /// <summary>
        /// ClearExecutedJobsFromController
        /// </summary>
        /// <param name="transactionID">The transactionID<see cref="string"/></param>
        /// <returns>The <see cref="Task{RestResult{bool}}"/></returns>
        Task<RestResult<bool>> ClearExecutedJobsFromController(string transactionID);

        /// <summary>
        /// GetJobStatusesFromController
        /// </summary>
        /// <returns>The <see cref="Task{RestResult{List{ControllerJobStatusInformation}}}"/></returns>
        Task<RestResult<List<ControllerJobStatusInformation>>> GetJobStatusesFromController();

        /// <summary>
        /// GetRemoteUpdatedKeys
        /// </summary>
        /// <param name="aaCode">The aaCode<see cref="AACode"/></param>
        /// <param name="mks">The mks<see cref="string"/></param>
        /// <returns>The <see cref="Task{RestResult{List{KeyRemoteUpdatedInformation}}}"/></returns>
        Task<RestResult<List<KeyRemoteUpdatedInformation>>> GetRemoteUpdatedKeys(AACode aaCode, string mks);

        /// <summary>
        /// SetElectronicKeysForRevalidationAsync
        /// </summary>
        /// <param name="revalidableKeys">The revalidableKeys<see cref="List{RevalidableElectronicKey}"/></param>
        /// <returns>The <see cref="Task{RestResult{bool}}"/></returns>
        Task<RestResult<bool>> SetElectronicKeysForRevalidationAsync(List<RevalidableElectronicKey> revalidableKeys);

        /// <summary>
        /// SetElectronicKeyRevalidationInfoAsync
        /// </summary>
        /// <param name="aaCode">The aaCode<see cref="CLIQAACode"/></param>
        /// <param name="mks">The mks<see cref="string"/></param>
        /// <param name="fCode">The fCode<see cref="CLIQAPIFCode"/></param>
        /// <param name="cliqGroup">The cliqGroup<see cref="int"/></param>
        /// <param name="cliqUID">The cliqUID<see cref="int"/></param>
        /// <param name="revalidable">The revalidable<see cref="bool"/></param>
        /// <param name="endRevalidation">The endRevalidation<see cref="System.DateTime"/></param>
        /// <param name="wallPDTransactionID">The wallPDTransactionID<see cref="string"/></param>
        /// <param name="revalidationCommand">The revalidationCommand<see cref="string"/></param>
        /// <returns>The <see cref="Task{RestResult{bool}}"/></returns>
        Task<RestResult<bool>> SetElectronicKeyRevalidationInfoAsync(CLIQAACode aaCode, string mks, CLIQAPIFCode fCode, int cliqGroup, int cliqUID, bool revalidable, System.DateTime endRevalidation, string wallPDTransactionID, string revalidationCommand);

        /// <summary>
        /// GetRevalidatedKeysReportAsync
        /// </summary>
        /// <returns>The <see cref="Task{RestResult{RevalidatedKeysControllerInformation}}"/></returns>
        Task<RestResult<RevalidatedKeysControllerInformation>> GetRevalidatedKeysReportAsync();

        /// <summary>
        /// ConfirmRevalidatedKeysAsync
        /// </summary>
        /// <param name="transactionID">The transactionID<see cref="string"/></param>
        /// <returns>The <see cref="Task{RestResult{bool}}"/></returns>
        Task<RestResult<bool>> ConfirmRevalidatedKeysAsync(string transactionID);

        /// <summary>
        /// DeleteRevalidationJobs
        /// </summary>
        /// <returns>The <see cref="Task{RestResult{bool}}"/></returns>
        Task<RestResult<bool>> DeleteRevalidationJobs();

        /// <summary>
        /// SendLostKeysAsync
        /// </summary>
        /// <param name="krlHeader">The krlHeader<see cref="byte[]"/></param>
        /// <param name="krlBody">The krlBody<see cref="byte[]"/></param>
        /// <param name="keys">The keys<see cref="List{KRLKey}"/></param>
        /// <returns>The <see cref="Task{RestResult{bool}}"/></returns>
        Task<RestResult<bool>> SendLostKeysAsync(byte[] krlHeader, byte[] krlBody, List<KRLKey> keys);
    }
}
