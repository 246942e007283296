/*
 * Fetches a revalidated-keys report, stores a new notification for each reported key matching a
 * local electronic key of the current system, posts one message when the report listed keys, then
 * confirms the report by its transaction ID.
 */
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

		public async Task<bool> MakeWallPDPartial()
		{
			bool isPartial = false;

			return isPartial;
		}

		public async void ReceiveRevalidatedKeys()
		{
            IRevalidatedKeysNotificationsService revKeysNotificationsServ = ServiceLocator.Current.GetService<IRevalidatedKeysNotificationsService>();
            IElectronicKeysService keysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
            // The system ID is read once and used for both the key lookup and every notification.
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
					// Keys are matched by system, group and UID; a reported key with no local
					// match gets no notification but is still covered by the confirmation below.
					var localKey = keysService.GetElectronicKeyByCLIQOIdentity(systemId, report.Group, report.UID);
					if (localKey == null)
					{
						continue;
					}
					notification.IDKey = localKey.ID;
					notification.Status = Types.Notifications.NotificationStatus.New;
					notification.DateOfRevalidation = report.RevalidatedDateTime;
					revKeysNotificationsServ.CreateRevalidatedKeyNotification(notification);
				}

				// A single message is sent per report, and only when the report contains at least
				// one key.
				if (nRevalidatedKeys > 0)
				{
					MessageManager.Send(new RevalidatedKeyNotificationDeletedMessage());
				}

				// Confirmation runs for every non-null report, even one listing no keys or none
				// found locally.
				await ConfirmRevalidatedKeysAsync(information.TransactionID);
			}
		}
	}
}
