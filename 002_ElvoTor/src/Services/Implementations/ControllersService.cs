/*
 * Keeps one cached Controller per loaded system and forwards remote-controller operations to
 * RemoteControllerClient.Current. The synchronous Get, Create and Update calls first make sure the
 * cache is filled by ReadDataFromDatabaseIfNeeded, which fetches through a transceiver resolved
 * lazily from the service locator. They rely on the DataLoaded flag and the Entities list
 * inherited from the base service. Reset clears that flag and either reloads at once or empties
 * the cache so that the next call reloads. Every async method logs a technical message, awaits the
 * matching client method with its arguments unchanged, and returns the client's result.
 */
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.RemoteController;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.RestUtils;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.CLIQ;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace ElvoTor.Services.Implementations
{
	/// <summary>
	/// Entities, DataLoaded, LoadingData, AddEntity and ClearEntities are not declared here, so
	/// they come from DataServiceBase; after a successful load the list holds exactly the one
	/// fetched controller.
	/// </summary>
	sealed class ControllersService : DataServiceBase<Controller, int>
		, IControllersService
	{
		private const string ENDPOINT_CONTROLLER = "controller";
		/// <summary>
		/// Stays null until the first read of Transceiver.
		/// </summary>
		private IControllersTransceiver _transceiver;
		private static DateTime? _lastSoftwareUpdateCheck;
		private static DateTime? _lastAptPackUpdateCheck;
		/// <summary>
		/// The first access assigns the located service to _transceiver inside the expression, and
		/// every later access returns that same instance without asking the locator again.
		/// </summary>
		private IControllersTransceiver Transceiver =>
			_transceiver ?? (_transceiver = ServiceLocator.Current.GetService<IControllersTransceiver>());

		/// <summary>
		/// Tags the base with ListEntityType.Controllers; this constructor has no other setup.
		/// </summary>
		public ControllersService()
		: base(ListEntityType.Controllers)
		{
		}

		#region Data Transceiver's call

		/// <summary>
		/// The idSystem argument is used only when nothing is loaded yet. If data is already
		/// loaded, the cached first entity is returned even when another system id is passed; call
		/// Reset first to switch systems.
		/// </summary>
		public Controller GetControllerBySystem(int idSystem)
		{
			LogManager.LogTechnical("GetControllerBySystem");
			ReadDataFromDatabaseIfNeeded(idSystem);
			return Entities[0];
		}

		/// <summary>
		/// The load must run before AddEntity. A load that ran afterwards would call ClearEntities
		/// and drop the new controller. Example: with an empty cache, this loads the system's
		/// controller, appends the new one (two entities), then asks the transceiver to create it.
		/// </summary>
		public void CreateController(Controller controller)
		{
			LogManager.LogTechnical("CreateController");
			ReadDataFromDatabaseIfNeeded(controller.IDSystem);
			AddEntity(controller);
			LogManager.LogTechnical("CreateController: AddEntity done");
			Transceiver.CreateController(controller);
			LogManager.LogTechnical("CreateController: CreateController done");
		}

		/// <summary>
		/// Only the transceiver receives the changed object; the cached entity is not replaced
		/// here. A caller that needs the stored version can use Reset with forceReload to fetch it
		/// again.
		/// </summary>
		public void UpdateController(Controller controller)
		{
			LogManager.LogTechnical("UpdateController");
			ReadDataFromDatabaseIfNeeded(controller.IDSystem);
			Transceiver.UpdateController(controller);
			LogManager.LogTechnical("UpdateController: UpdateController done");
		}

		/// <summary>
		/// Loads the controller of the system once; later calls return at once until Reset clears
		/// DataLoaded.
		/// </summary>
		private void ReadDataFromDatabaseIfNeeded(int idSystem)
		{
			if (DataLoaded)
			{
				return;
			}

			try
			{
				// LoadingData stays true only while the transceiver call runs. The finally block
				// lowers it even if the call throws; in that case DataLoaded stays false, so the
				// next call tries the load again.
				LoadingData = true;
				Controller controller = Transceiver.GetControllerBySystem(idSystem);
				// Clearing first keeps the cache to a single controller, the one just fetched,
				// instead of appending to entries left from an earlier system.
				ClearEntities();
				AddEntity(controller);
				// Set only after the entity is stored, so a failed fetch never marks the cache as
				// loaded.
				DataLoaded = true;
			}
			finally
			{
				LoadingData = false;
			}
		}

		#endregion

		/// <summary>
		/// With forceReload true, the cleared flag makes ReadDataFromDatabaseIfNeeded fetch at once
		/// and replace the entities. With false, the entities are dropped and the fetch waits for
		/// the next Get, Create or Update call. For example, Reset(5, false) followed by
		/// GetControllerBySystem(5) performs one fetch.
		/// </summary>
		public void Reset(int idSystem, bool forceReload)
		{
			LogManager.LogTechnical("Reset");
			DataLoaded = false;
			if (forceReload)
			{
				ReadDataFromDatabaseIfNeeded(idSystem);
			}
			else
			{
				ClearEntities();
			}
		}

		#region RC API

		/// <summary>
		/// RemoteControllerClient.Current is read on each call, so the client that is current at
		/// that moment handles the request; results and exceptions pass back to the caller through
		/// await.
		/// </summary>
		public async Task<ControllerSoftwareUpdateResult> UpdateControllerSoftwareIfNeeded()
		{
			LogManager.LogTechnical("Service call: UpdateControllerSoftware");
			return await RemoteControllerClient.Current.UpdateControllerSoftwareIfNeeded();
		}
		public async Task<ControllerSoftwareUpdateResult> UpdateControllerAptPackIfNeeded()
		{
			LogManager.LogTechnical("Service call: UpdateControllerAptPack");
			return await RemoteControllerClient.Current.UpdateControllerAptPackIfNeeded();
		}

		public async Task<bool> AutodiscoverControllerAsync(System.Net.IPAddress ipAddress)
		{
			LogManager.LogTechnical("Service call: AutodiscoverControllerAsync");
			return await RemoteControllerClient.Current.AutodiscoverControllerAsync(ipAddress);
		}

		public async Task<RestResult<ControllerStatus>> GetControllerStatusAsync()
		{
			LogManager.LogTechnical("Service call: GetControllerStatusAsync");
			return await RemoteControllerClient.Current.GetControllerStatusAsync();
		}

		public async Task<RestResult<ControllerVersion>> GetControllerVersionAsync()
		{
			LogManager.LogTechnical("Service call: GetControllerVersionAsync");
			return await RemoteControllerClient.Current.GetControllerVersionAsync();
		}

		public async Task<RestResult<ControllerVersion>> GetControllerAptPackVersionAsync()
		{
			LogManager.LogTechnical("Service call: GetControllerAptPackVersionAsync");
			return await RemoteControllerClient.Current.GetControllerAptPackVersionAsync();
		}

		/// <summary>
		/// The AA code and mks value go to the client unchanged; the Confirmed variant below takes
		/// the same pair but returns only a bool result.
		/// </summary>
		public async Task<RestResult<LockControllerResult>> LockControllerAsync(byte aaCode, string mks)
		{
			LogManager.LogTechnical("Service call: LockControllerAsync");
			return await RemoteControllerClient.Current.LockControllerAsync(aaCode, mks);
		}

		public async Task<RestResult<bool>> LockControllerConfirmedAsync(byte aaCode, string mks)
		{
			LogManager.LogTechnical("Service call: LockControllerConfirmedAsync");
			return await RemoteControllerClient.Current.LockControllerConfirmedAsync(aaCode, mks);
		}

		/// <summary>
		/// Returns no value; completion of the awaited client task is the only signal of success.
		/// </summary>
		public async Task RestartControllerAsync()
		{
			LogManager.LogTechnical("Service call: RestartControllerAsync");
			await RemoteControllerClient.Current.RestartControllerAsync();
		}

		public async Task RestartControllerAfterRenewalAsync()
		{
			LogManager.LogTechnical("Service call: RestartControllerAfterRenewalAsync");
			await RemoteControllerClient.Current.RestartControllerAfterRenewalAsync();
		}

		#region Update

		/// <summary>
		/// Fetching renewal information and confirming renewal are separate client calls; these
		/// methods only relay them and keep no state between them.
		/// </summary>
		public async Task<RestResult<ControllerCertificateRenewalInformation>> GetControllerCertifcateRenewalInformationAsync()
		{
			LogManager.LogTechnical("Service call: GetControllerCertifcateRenewalInformationAsync");
			return await RemoteControllerClient.Current.GetControllerCertifcateRenewalInformationAsync();
		}

		public async Task<RestResult<CLMCertificateRenewalInformation>> GetCLMCertifcateRenewalInformationAsync()
		{
			LogManager.LogTechnical("Service call: GetCLMCertifcateRenewalInformationAsync");
			return await RemoteControllerClient.Current.GetCLMCertifcateRenewalInformationAsync();
		}

		public async Task<RestResult<bool>> ConfirmControllerCertifcateRenewalAsync()
		{
			LogManager.LogTechnical("Service call: ConfirmControllerCertifcateRenewalAsync");
			return await RemoteControllerClient.Current.ConfirmControllerCertifcateRenewalAsync();
		}

		public async Task<RestResult<bool>> ConfirmCLMCertifcateRenewalAsync()
		{
			LogManager.LogTechnical("Service call: ConfirmCLMCertifcateRenewalAsync");
			return await RemoteControllerClient.Current.ConfirmCLMCertifcateRenewalAsync();
		}

		#endregion

		#region Logs

		/// <summary>
		/// Forwards to the client's GetControllerLogsAsync and returns its file info result as is.
		/// </summary>
		public async Task<RestResult<ControllerSoftwareFileInfoForCLM>> GetControllerLogs()
		{
			LogManager.LogTechnical("Service call: GetControllerLogs");
			return await RemoteControllerClient.Current.GetControllerLogsAsync();
		}

		#endregion

		#region Factory setting

		/// <summary>
		/// Returns no value; what the controller does after this is up to the client and the
		/// device.
		/// </summary>
		public async Task ResetControllerToFactorySettings()
		{
			LogManager.LogTechnical("Service call: ResetControllerToFactorySettings");
			await RemoteControllerClient.Current.ResetControllerToFactorySettings();
		}

		#endregion

		#region WallPD

		/// <summary>
		/// Returns the client's result object as is; nothing is filtered or cached here.
		/// </summary>
		public async Task<RestResult<System.Collections.Generic.List<WallPDStatus>>> GetWallPDsStatusAsync()
		{
			LogManager.LogTechnical("Service call: GetWallPDsStatusAsync");
			return await RemoteControllerClient.Current.GetWallPDsStatusAsync();
		}

		/// <summary>
		/// The group and uid integers are passed through without range checks.
		/// </summary>
		public async Task<RestResult<GetWallPDCertificatesResult>> GetWallPDCertificatesAsync(byte aaCode, string mks, int group, int uid)
		{
			LogManager.LogTechnical("Service call: GetWallPDCertificatesAsync");
			return await RemoteControllerClient.Current.GetWallPDCertificatesAsync(aaCode, mks, group, uid);
		}

		/// <summary>
		/// The list is handed over as the same reference, not copied.
		/// </summary>
		public async Task<RestResult<bool>> SetAvailableWallPDsAsync(System.Collections.Generic.List<AvailableWallPD> availableWallPDs)
		{
			LogManager.LogTechnical("Service call: SetAvailableWallPDsAsync");
			return await RemoteControllerClient.Current.SetAvailableWallPDsAsync(availableWallPDs);
		}

		public async Task<RestResult<bool>> UpdateWallPDsParameters(System.Collections.Generic.List<WallPDUpdateParamsInformation> wallPDParameters)
		{
			LogManager.LogTechnical("Service call: UpdateWallPDsParameters");
			return await RemoteControllerClient.Current.UpdateWallPDsParameters(wallPDParameters);
		}

		#region Update certificates for CA
		/// <summary>
		/// The renewal summary and the confirmation below are separate calls; this service keeps
		/// nothing between them.
		/// </summary>
		public async Task<RestResult<System.Collections.Generic.List<WallPDCertificateRenewalInformation>>> GetWallPDCertifcatesRenewalSummaryAsync()
		{
			LogManager.LogTechnical("Service call: GetWallPDCertifcatesRenewalSummaryAsync");
			return await RemoteControllerClient.Current.GetWallPDCertifcatesRenewalSummaryAsync();
		}

		public async Task<RestResult<bool>> ConfirmWallPDCertifcatesRenewalAsync(System.Collections.Generic.List<WallPDCertificateRenewalConfirmation> wallPDRenewalConfirmations)
		{
			LogManager.LogTechnical("Service call: ConfirmWallPDCertifcatesRenewalAsync");
			return await RemoteControllerClient.Current.ConfirmWallPDCertifcatesRenewalAsync(wallPDRenewalConfirmations);
		}
		#endregion

		#endregion

		#region Jobs

		/// <summary>
		/// This method takes an AACode value, while the lock methods take a byte. Each signature
		/// follows the client method it calls.
		/// </summary>
		public async Task<RestResult<bool>> SendJobsToController(AACode aaCode, string mks, List<Job> selectedSummarizedJobs)
		{
			LogManager.LogTechnical("Service call: SendJobsToController");
			return await RemoteControllerClient.Current.SendJobsToController(aaCode, mks, selectedSummarizedJobs);
		}

		/// <summary>
		/// The job id list is forwarded as given, and the id list returned by the client is passed
		/// back without change.
		/// </summary>
		public async Task<RestResult<List<int>>> DeleteJobsFromController(List<int> jobIds)
		{
			LogManager.LogTechnical("Service call: DeleteJobsFromController");
			return await RemoteControllerClient.Current.DeleteJobsFromController(jobIds);
		}

		public async Task<RestResult<ExecutedJobsInformation>> GetExecutedJobsFromController()
		{
			LogManager.LogTechnical("Service call: GetExecutedJobsFromController");
			return await RemoteControllerClient.Current.GetExecutedJobsFromController();
		}

		/// <summary>
		/// The transaction id string reaches the client unchanged; null or empty values are not
		/// checked here.
		/// </summary>
		public async Task<RestResult<bool>> ClearExecutedJobsFromController(string transactionID)
		{
			LogManager.LogTechnical("Service call: ClearExecutedJobsFromController");
			return await RemoteControllerClient.Current.ClearExecutedJobsFromController(transactionID);
		}

		public async Task<RestResult<List<ControllerJobStatusInformation>>> GetJobStatusesFromController()
		{
			LogManager.LogTechnical("Service call: GetJobStatusesFromController");
			return await RemoteControllerClient.Current.GetJobStatusesFromController();
		}

		#endregion

		#region Keys

		public async Task<RestResult<List<KeyRemoteUpdatedInformation>>> GetRemoteUpdatedKeys(AACode aaCode, string mks)
		{
			LogManager.LogTechnical("Service call: GetRemoteUpdatedKeys");
			return await RemoteControllerClient.Current.GetRemoteUpdatedKeys(aaCode, mks);
		}

		public async Task<RestResult<bool>> SetElectronicKeysForRevalidationAsync(List<RevalidableElectronicKey> revalidableKeys)
		{
			LogManager.LogTechnical("Service call: SetElectronicKeysForRevalidationAsync");
			return await RemoteControllerClient.Current.SetElectronicKeysForRevalidationAsync(revalidableKeys);
		}

		/// <summary>
		/// All nine arguments are forwarded in the same order, including the end date and the
		/// revalidation command string.
		/// </summary>
		public async Task<RestResult<bool>> SetElectronicKeyRevalidationInfoAsync(CLIQAACode aaCode, string mks, CLIQAPIFCode fCode, int cliqGroup, int cliqUID, bool revalidable, DateTime endRevalidation, string wallPDTransactionID, string revalidationCommand)
		{
			LogManager.LogTechnical("Service call: SetElectronicKeyRevalidationInfoAsync");
			return await RemoteControllerClient.Current.SetElectronicKeyRevalidationInfoAsync(aaCode, mks, fCode, cliqGroup, cliqUID, revalidable, endRevalidation, wallPDTransactionID, revalidationCommand);
		}

		public async Task<RestResult<RevalidatedKeysControllerInformation>> GetRevalidatedKeysReportAsync()
		{
			LogManager.LogTechnical("Service call: GetRevalidatedKeysReportAsync");
			return await RemoteControllerClient.Current.GetRevalidatedKeysReportAsync();
		}

		/// <summary>
		/// The transaction id is passed through unchecked, as in ClearExecutedJobsFromController.
		/// </summary>
		public async Task<RestResult<bool>> ConfirmRevalidatedKeysAsync(string transactionID)
		{
			LogManager.LogTechnical("Service call: ConfirmRevalidatedKeysAsync");
			return await RemoteControllerClient.Current.ConfirmRevalidatedKeysAsync(transactionID);
		}

		public async Task<RestResult<bool>> DeleteRevalidationJobs()
		{
			LogManager.LogTechnical("Service call: DeleteRevalidationJobs");
			return await RemoteControllerClient.Current.DeleteRevalidationJobs();
		}

		/// <summary>
		/// The header and body byte arrays and the key list are passed as the same references,
		/// without checks or copies here.
		/// </summary>
		public async Task<RestResult<bool>> SendLostKeysAsync(byte[] krlHeader, byte[] krlBody, List<KRLKey> keys)
		{
			LogManager.LogTechnical("Service call: SendLostKeysAsync");
			return await RemoteControllerClient.Current.SendLostKeysAsync(krlHeader, krlBody, keys);
		}

		#endregion
		#endregion
	}
}
