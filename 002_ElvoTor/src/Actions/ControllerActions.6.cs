using ElvoTor.Actions.Interfaces;
using ElvoTor.Actions.Base;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Messages;
using ElvoTor.Messages.Notifications;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.RestUtils;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElvoTor.Actions
{
	public partial class ControllerActions : ActionsBase, IControllerActions
	{

		public async Task<bool> AddRevalidationJobsAsync(bool setConfChangedFlag)
		{
			LogManager.LogRemote("ControllerActions.AddRevalidationJobsAsync()");
			IControllersService controllersService = ServiceLocator.Current.GetService<IControllersService>();
			IElectronicKeysService keysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
			ICLIQAPI cliqAPI = ServiceLocator.Current.GetService<ICLIQAPI>();

			// With no revalidable keys, an empty list is still sent to the controller.
			var revalidableKeys = keysService.GetRevalidableElectronicKeysBySystem(ProgramContext.Current.System.CurrentSystem.ID);
			var revalidableElectronicKeys = new List<RemoteController.DataModel.RevalidableElectronicKey>();

			var commonUpdateKey = cliqAPI.Systems.GetCommonUpdateKey(ProgramContext.Current.System.CurrentSystem.ID);

            foreach (ElectronicKey key in revalidableKeys)
			{
				// A fresh GUID is created per key, and the same value feeds both the MAC and the
				// job entry. Generating it twice would leave the MAC not matching the fields that
				// are sent.
				string revalidationGUID = Guid.NewGuid().ToString();
				// The MAC covers AA code, system number, F code, group, UID, end of revalidation
				// and GUID. Any argument changed here must be changed identically in the
				// constructor below.
				string mac = GenerateRevalidateEKeyMAC(ConfigurationAACode.GetConfigurationAACode().Value, ProgramContext.Current.System.CurrentSystem.SystemNumber, key.CLIQFCode, key.CLIQGroup, key.CLIQUID, key.EndRevalidation, revalidationGUID, commonUpdateKey);
				revalidableElectronicKeys.Add(new RemoteController.DataModel.RevalidableElectronicKey(ConfigurationAACode.GetConfigurationAACode().Value, ProgramContext.Current.System.CurrentSystem.SystemNumber,
					key.CLIQFCode, key.CLIQGroup, key.CLIQUID, key.EndRevalidation, revalidationGUID, mac));
			}

			LogManager.LogRemote($"{revalidableElectronicKeys.Count} revalidable keys...");

			RestResult<bool> result = await controllersService.SetElectronicKeysForRevalidationAsync(revalidableElectronicKeys);

			LogManager.LogRemote($"Response status code : {result.StatusCode}");
			if (result.IsOK())
			{
				if (setConfChangedFlag)
				{
					// With setConfChangedFlag, the revalidation jobs are deleted right after being
					// set. The configuration-changed flag is set only if that delete succeeds, and
					// the returned value then comes from the delete call.
					result = await controllersService.DeleteRevalidationJobs();
					if (result.IsOK())
					{
						SetConfigurationChangedFlag(revalidableElectronicKeys);
					}
				}
				return result.Data;
			}
			else
			{
				return false;
			}
		}

		public async Task<bool> AddRevalidationJobAsync(int electronicKeyID, bool setConfChangedFlag, bool resultInformation)
		{
			LogManager.LogRemote("ControllerActions.AddRevalidationJobAsync()");
			IControllersService controllersService = ServiceLocator.Current.GetService<IControllersService>();
			IElectronicKeysService keysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
			ICLIQAPI cliqAPI = ServiceLocator.Current.GetService<ICLIQAPI>();

			ElectronicKey key = keysService.GetElectronicKeyByID(ProgramContext.Current.System.CurrentSystem.ID, electronicKeyID);

			ProtectedBytes commonUpdateKey = cliqAPI.Systems.GetCommonUpdateKey(ProgramContext.Current.System.CurrentSystem.ID);

			// A missing key returns false with no dialog, unlike a failed controller call.
			if (key == null)
			{
				return false;
			}

			string revalidationGUID = Guid.NewGuid().ToString();
			string mac = GenerateRevalidateEKeyMAC(ConfigurationAACode.GetConfigurationAACode().Value, ProgramContext.Current.System.CurrentSystem.SystemNumber,
				key.CLIQFCode, key.CLIQGroup, key.CLIQUID, key.EndRevalidation, revalidationGUID, commonUpdateKey);
			RestResult<bool> result = await controllersService.SetElectronicKeyRevalidationInfoAsync(ConfigurationAACode.GetConfigurationAACode().Value, ProgramContext.Current.System.CurrentSystem.SystemNumber,
				 key.CLIQFCode, key.CLIQGroup, key.CLIQUID, key.Revalidable, key.EndRevalidation, revalidationGUID, mac);

			LogManager.LogRemote($"Response status code : {result.StatusCode}");
			if (result.IsOK())
			{
				// A one-element list is built so the same flag-setting method as the bulk path can
				// be reused. It is filled only after the controller accepted the job.
				List<RemoteController.DataModel.RevalidableElectronicKey> revalidableElectronicKeys = new List<RemoteController.DataModel.RevalidableElectronicKey>();
				revalidableElectronicKeys.Add(new RemoteController.DataModel.RevalidableElectronicKey(ConfigurationAACode.GetConfigurationAACode().Value, ProgramContext.Current.System.CurrentSystem.SystemNumber,
					 key.CLIQFCode, key.CLIQGroup, key.CLIQUID, key.EndRevalidation, revalidationGUID, mac));
				if (setConfChangedFlag)
				{
					SetConfigurationChangedFlag(revalidableElectronicKeys);
				}

				if (resultInformation)
				{
					MessageDialogManager.ShowInformation(LanguageManager[LanguageResourcesKeys.E_KEY_REVALIDATABLE]);
				}
				return result.Data;
			}
			else
			{
				// The offline message is shown regardless of resultInformation.
				MessageDialogManager.ShowInformation(LanguageManager[LanguageResourcesKeys.FAILED_CONTROLLER_AS_DEVICE_OFFLINE_MESSAGE]);
				return false;
			}
		}

		/// <summary>
		/// Builds update parameters for every active remote PD of the current system that has a
		/// certificate, and sends them in one request. updateType is passed through unchanged.
		/// </summary>
		public async Task<bool> UpdateWallPDsParametersAsync(int updateType, bool showInformation)
		{
			LogManager.LogRemote("ControllerActions.UpdateWallPDsParametersAsync()");

            IControllersService controllersService = ServiceLocator.Current.GetService<IControllersService>();
            IRemotePDsService remotePDsService = ServiceLocator.Current.GetService<IRemotePDsService>();
            ICLIQAPI cliqAPI = ServiceLocator.Current.GetService<ICLIQAPI>();

            var remotePDs = remotePDsService.GetActiveRemotePDsBySystem(ProgramContext.Current.System.CurrentSystem.ID);
            List<WallPDUpdateParamsInformation> updateWallPDsInformation = new List<WallPDUpdateParamsInformation>();

            int nRemotePDs = remotePDs.Count;
            for (int i = 0; i < nRemotePDs; i++)
			{
				// A wall PD is skipped only when both certificates are missing. Either one is
				// enough to include it.
				if(remotePDs[i].WallPDCertificate == null && remotePDs[i].WallPDCertificatePrivate == null)
				{
					continue;
				}

				WallPDUpdateParamsInformation updateInformation = new WallPDUpdateParamsInformation();
				updateInformation.AACode = (byte)ConfigurationAACode.GetConfigurationAACode().Value;
				updateInformation.MKS = ProgramContext.Current.System.CurrentSystem.SystemNumber;
				updateInformation.FCode = 38;
				updateInformation.Group = remotePDs[i].CLIQGroup;
				updateInformation.UID = remotePDs[i].CLIQUID;
				// The controller is looked up again for every PD in the loop.
				updateInformation.UpdateParameters = GetRemotePDUpdateParams(ProgramContext.Current.System.CurrentSystem.ID, updateType, remotePDs[i], controllersService.GetControllerBySystem(ProgramContext.Current.System.CurrentSystem.ID));

				updateWallPDsInformation.Add(updateInformation);
			}

            // The update is sent even when no PD qualified, so the list may be empty.
            RestResult<bool> result = await controllersService.UpdateWallPDsParameters(updateWallPDsInformation);

			LogManager.LogRemote($"Response status code : {result.StatusCode}");
			if (result.IsOK())
			{
				if (showInformation)
				{
					MessageDialogManager.ShowInformation(LanguageManager[LanguageResourcesKeys.WALLPD_ACCESS_SUCCESS_MESSAGE]);
				}
				return result.Data;
			}
			else
			{
				if (showInformation)
				{
					MessageDialogManager.ShowInformation(LanguageManager[LanguageResourcesKeys.ERROR_ACCESSING_WALL_PDS]);
				}
				return false;
			}
		}

		public async Task<bool> MakeWallPDPartial()
		{
			bool isPartial = false;

			return isPartial;
		}

		/// <summary>
		/// Callers cannot await this method and get no result back from it.
		/// </summary>
		public async void GetRevalidatedKeysReport()
		{
            IRevalidatedKeysNotificationsService revKeysNotificationsServ = ServiceLocator.Current.GetService<IRevalidatedKeysNotificationsService>();
            IElectronicKeysService keysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
            int systemId = ProgramContext.Current.System.CurrentSystem.ID;

			RevalidatedKeysInformation information = await GetRevalidatedKeysReportAsync();
			if (information != null)
			{
				int nRevalidatedKeys = information.RevalidatedKeys.Count;
				for (int i = 0; i < nRevalidatedKeys; i++)
				{
					RevalidatedKey report = information.RevalidatedKeys[i];

					RevalidatedKeyNotification notification = new RevalidatedKeyNotification();
					notification.IDSystem = systemId;
					// Reports identify keys by group and UID; these are mapped back to the local
					// key ID.
					notification.IDKey = keysService.GetElectronicKeyByCLIQOIdentity(systemId, report.Group, report.UID).ID;
					notification.Status = Types.Notifications.NotificationStatus.New;
					notification.DateOfRevalidation = report.RevalidatedDateTime;
					revKeysNotificationsServ.CreateRevalidatedKeyNotification(notification);
				}

				// A single message is sent per report, and only when at least one notification was
				// stored.
				if (nRevalidatedKeys > 0)
				{
					MessageManager.Send(new RevalidatedKeyNotificationDeletedMessage());
				}

				// The report is confirmed by its transaction ID after the notifications are
				// stored, including when it contains no keys.
				bool result = await ConfirmRevalidatedKeysAsync(information.TransactionID);
			}
		}
	}
}
