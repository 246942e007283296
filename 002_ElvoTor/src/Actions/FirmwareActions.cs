/*
 * Reads a key's firmware version through the CLIQ API's Key port, stores it on the given
 * ElectronicKey and saves the key through the electronic keys service.
 * UpdateFirmwareVersionIfNeeded only reads when no version is stored yet, and it logs failures
 * instead of throwing. UpdateFirmwareVersion always reads, also derives the ASIC version, and lets
 * exceptions reach the caller.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System;

namespace ElvoTor.Actions
{
	public class FirmwareActions : ActionsBase, IFirmwareActions
	{
		#region Constructors
		public FirmwareActions()
		{
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Updates the key's firmware version if needed.
		/// </summary>
		/// <param name="electronicKey"></param>
		public void UpdateFirmwareVersionIfNeeded(ElectronicKey electronicKey)
		{
			var cliqFirmwareUtils = new CLIQFirmwareUtils();

			// An already stored version ends the method before any service is resolved or the
			// device is read.
			if (!cliqFirmwareUtils.IsFirmwareVersionEmpty(electronicKey.FirmwareVersion))
			{
				//If firmware version already exists return
				return;
			}

			var electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
			var CLIQAPI = ServiceLocator.Current.GetService<ICLIQAPI>();

			//Update firmware version
			try
			{
				var firmwareVersion = CLIQAPI.Information.ReadFirmwareVersion(CLIQAPIPDPort.Key);

				electronicKey.FirmwareVersion = firmwareVersion;
				//Update key in database
				electronicKeysService.UpdateElectronicKey(electronicKey);
			}
			catch (Exception ex)
			{
				// If the read throws, FirmwareVersion keeps its old value; if only the save
				// throws, the new version stays on the object but is not persisted.
				LogManager.LogException(ex);
			}
		}

		/// <summary>
		/// Updates the firmware version and asic version
		/// </summary>
		/// <param name="electronicKey"></param>
		/// <returns></returns>
		public ElectronicKey UpdateFirmwareVersion(ElectronicKey electronicKey)
		{
			var electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
			var CLIQAPI = ServiceLocator.Current.GetService<ICLIQAPI>();

			// No try/catch here, so read or save failures propagate to the caller.
			var firmwareVersion = CLIQAPI.Information.ReadFirmwareVersion(CLIQAPIPDPort.Key);

			electronicKey.FirmwareVersion = firmwareVersion;
			// Major 9 gives ASICv1 and Major 10 or higher gives ASICv2.
			if (firmwareVersion.Major < 10)
				electronicKey.ASICVersion = ASIC.ASICv1;
			else
				electronicKey.ASICVersion = ASIC.ASICv2;

			electronicKeysService.UpdateElectronicKey(electronicKey);

			return electronicKey;
		}
		#endregion
	}
}
