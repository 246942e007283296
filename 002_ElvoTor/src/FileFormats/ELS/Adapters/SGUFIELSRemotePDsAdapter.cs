/*
 * Turns the remote PD rows of imported ELS data into RemotePD records, either as a fresh import
 * (Save) or merged into a system that may already hold some of them (Update). Both methods walk
 * AdapterContext.ImportedData.RemotePDs in order, check for cancellation and advance the progress
 * bar per row, map the row's fields, resolve its firmware through the imported firmware lookup,
 * then persist the record and write a business log entry. They share counters on the adapter
 * context: MaxIDRemotePD is raised to the highest imported ID, and ImportedRemotePDs and
 * Issues.ImportedCount grow with each created record. An invalid ID, an unknown firmware or an
 * exceeded licence limit is logged and thrown, which stops the loop at that row after earlier rows
 * have already been handed to the create or update call.
 */
using System;
using System.Linq;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CustomExceptions.Firmwares;
using ElvoTor.CustomExceptions.RemotePDs;
using ElvoTor.Services.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.DataModel.SubModel;
using ElvoTor.DataModel.SubModel.RemotePDs;
using ElvoTor.FileFormats.DataModel;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.FileFormats.ELS.Adapters.Base;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Firmwares;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.RemotePDs;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Types.RemotePDs;
using ElvoTor.Managers.License.LicensingKeyparser;
using ElvoTor.Managers.License.Interfaces;

namespace ElvoTor.FileFormats.ELS.Adapters
{
	public class SGUFIELSRemotePDsAdapter : SGUFIELSAdapterBase
	{
		public SGUFIELSRemotePDsAdapter(SGUFIAdapterContext context) : base(context)
		{
		}

		/// <summary>
		/// Creates every row as a new record without looking for existing ones.
		/// </summary>
		public void Save()
		{
			LogManager.LogTechnical("Save");
			ICLIQLicenseManager licenseManager = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ICLIQLicenseManager>();
			
			int allrows = AdapterContext.ImportedData.RemotePDs.Count;
			
			// The licence check covers the whole file before anything is written. For example, a
			// limit of 10 and 11 rows throws before the first row is created.
			if (allrows > licenseManager.GetMaxAvailableWPD())
			{
				LogManager.LogException(new RemotePDsImportingMaximumPerSystemReachedException());
				throw new RemotePDsImportingMaximumPerSystemReachedException();
			}

			// The bar runs from 0 to allrows, and each row sets it to row + 1, so it reaches
			// allrows after the last row.
			ProgressViewActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.SaveELS, 0, allrows, 0);
			for (int row = 0; row < allrows; row++)
			{
				// Cancellation is checked before the row is touched, so a cancelled row is never
				// half written.
				ProgressViewActions.CancelIfNeeded(UIModel.ViewProgressTasks.ViewProgressTaskIDs.SaveELS);
				ProgressViewActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.SaveELS, 0, allrows, row + 1);

				SGUFISectionRemotePDs_1_4 import = AdapterContext.ImportedData.RemotePDs[row];

				RemotePD remotePD = new RemotePD();

				remotePD.IDSystem = AdapterContext.IDSystem;
				// Only a positive PID is accepted. Zero or a negative value aborts the whole
				// import, logging one exception instance and throwing a second, identical one.
				if (import.PID <= 0) {
					LogManager.LogException(new RemotePDsImportingInvalidDataException(import.PID.ToString(), Matrix.GetTranslation(TranslationIDs.WallPDID), import.PID.ToString()));
					throw new RemotePDsImportingInvalidDataException(import.PID.ToString(), Matrix.GetTranslation(TranslationIDs.WallPDID), import.PID.ToString());
				}
				remotePD.ID = import.PID;
				// Keeps the running maximum. For example, with a stored value of 7, PID 12 makes
				// it 12, and a later PID 5 leaves it at 12.
				AdapterContext.ImportedData.Lookups.IDs.MaxIDRemotePD = Math.Max(AdapterContext.ImportedData.Lookups.IDs.MaxIDRemotePD, remotePD.ID);	// To be ablo to create new one in future imports and don't step on exisitng ones.. temp solution
				// The PID text becomes the external ID, which is the key Update uses to find this
				// record again.
				remotePD.IDExternal = remotePD.ID.ToString();
				remotePD.Name = GetString(import.PDName, DataModelSizes.RemotePDs.Name);
				remotePD.Marking = GetString(import.PDMark, DataModelSizes.RemotePDs.Marking);
				remotePD.Type = GetRemotePDType(import.PDType);
				remotePD.CLIQGroup = import.RefGroup;
				remotePD.CLIQUID = import.RefUID;
				// The MAC is copied as is here, whereas Update passes it through GetString with
				// the MACAddress size.
				remotePD.MACAddress = import.MAC;
				
				// The hardware firmware ID is preferred, and 0 or 999999999 falls back to
				// PIDFirmware. For example, HW 0 and firmware 17 resolves to 17.
				int firmwareID = import.PIDFirmwareHW;
				if (firmwareID == 0 || firmwareID == 999999999)
				{
					firmwareID = import.PIDFirmware;
				}

				// A positive ID must exist in DictionaryFirmwares or the import stops. Zero or a
				// negative ID gives a default FirmwareVersion.
				if (firmwareID > 0)
				{
					SGUFISectionFirmwares_1_15 import_firmware;
					if (AdapterContext.ImportedData.Lookups.DictionaryFirmwares.TryGetValue(firmwareID, out import_firmware))
					{
						remotePD.FirmwareVersion = new FirmwareVersion(import_firmware.MajorVersion, import_firmware.MinorVersion, import_firmware.VersionStamp);
					}
					else
					{
						LogManager.LogException(new FirmwaresMissingFirmwareException(Matrix.GetTranslation(TranslationIDs.WallPDID), import.PID.ToString(), Matrix.GetTranslation(TranslationIDs.ELSFirmwareID), firmwareID.ToString()));
						throw new FirmwaresMissingFirmwareException(Matrix.GetTranslation(TranslationIDs.WallPDID), import.PID.ToString(), Matrix.GetTranslation(TranslationIDs.ELSFirmwareID), firmwareID.ToString());
					}
				}
				else
				{
					remotePD.FirmwareVersion = new FirmwareVersion();
				}

				remotePD.Hostname = GetString(import.PDLabel, DataModelSizes.RemotePDs.Hostname);
				remotePD.Status = RemotePDStatus.Active;
				// Type code 4 gives version 2. Every other code, including 2, which also maps to
				// WallPD, gives version 1.
				if (import.PDType == 4)
				{
					remotePD.Version = 2;
				}
				else
				{
					remotePD.Version = 1;
				}
				
				// Save creates through IRemotePDsTransceiver, while Update goes through
				// IRemotePDsService.
				ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<IRemotePDsTransceiver>().CreateRemotePD(remotePD);
				AdapterContext.ImportedRemotePDs++;

				var logManager = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ILogManager>();
				// The business entry carries the Import action, and its FCode is derived from the
				// mapped type through GetFCodeFromRemotePDType.
				logManager.LogBusiness(new LogBusinessSGUFIImportMessage(logManager.GetCurrentUserInformation(), AdapterContext.ImportedData.System.SystemNr, Matrix.GetTranslation(TranslationIDs.WallPDID), LogBusinessEntityType.RemotePD, new LogBusinessCLIQEntityIDInformation(AACode.FromCLIQAACompany(AdapterContext.AACompany).ToLogBusiness(), AdapterContext.ImportedData.System.SystemNr, FCode.FromCLIQAPIFCode(GetFCodeFromRemotePDType(remotePD.Type)).ToLogBusiness(), remotePD.CLIQGroup, remotePD.CLIQUID), LogBusinessAction.Import));
				AdapterContext.Issues.ImportedCount++;
			}
		}

		/// <summary>
		/// Matches each row to a stored record by system and PID text. An unmatched row is created
		/// much as in Save. A matched one has its type and firmware overwritten, while its other
		/// text fields are filled only where empty.
		/// </summary>
		public void Update()
		{
			LogManager.LogTechnical("Update");
			ICLIQLicenseManager licenseManager = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ICLIQLicenseManager>();

			var remotePDsService = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<IRemotePDsService>();
			int allrows = AdapterContext.ImportedData.RemotePDs.Count;

			ProgressViewActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.UpdateELS, 0, allrows, 0);
			for (int row = 0; row < allrows; row++)
			{
				ProgressViewActions.CancelIfNeeded(UIModel.ViewProgressTasks.ViewProgressTaskIDs.UpdateELS);
				ProgressViewActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.UpdateELS, 0, allrows, row + 1);

				SGUFISectionRemotePDs_1_4 import = AdapterContext.ImportedData.RemotePDs[row];

				bool isNew = false;
				// A null result is the only signal that the row is new.
				RemotePD remotePD = remotePDsService.GetRemotePDByExternalID(AdapterContext.IDSystem, import.PID.ToString());
				if (remotePD == null)
				{
					isNew = true;
					remotePD = new RemotePD();
				}

				if (isNew)
				{
					// Check if maximum number of remote PD reached:
					if (remotePDsService.GetActiveRemotePDsBySystem(AdapterContext.IDSystem).Count >= licenseManager.GetMaxAvailableWPD())
					{
						LogManager.LogException(new RemotePDsImportingMaximumPerSystemReachedException());
						throw new RemotePDsImportingMaximumPerSystemReachedException();
					}
				}

				if (isNew)
				{
					remotePD.IDSystem = AdapterContext.IDSystem;
				}

				if (isNew)
				{
					// The PID is validated only for new records. Existing ones were already found
					// by its text.
					if (import.PID <= 0) {
						LogManager.LogException(new RemotePDsImportingInvalidDataException(import.PID.ToString(), Matrix.GetTranslation(TranslationIDs.WallPDID), import.PID.ToString()));
						throw new RemotePDsImportingInvalidDataException(import.PID.ToString(), Matrix.GetTranslation(TranslationIDs.WallPDID), import.PID.ToString());
					}
					remotePD.ID = import.PID;
					AdapterContext.ImportedData.Lookups.IDs.MaxIDRemotePD = Math.Max(AdapterContext.ImportedData.Lookups.IDs.MaxIDRemotePD, remotePD.ID);	// To be ablo to create new one in future imports and don't step on exisitng ones.. temp solution
				}

				if (isNew)
				{
					remotePD.IDExternal = import.PID.ToString();
				}

				// For an existing record, Name, Marking, MACAddress and Hostname are taken from
				// the file only when IsEmptyField reports the stored value as empty, so values
				// already stored are kept.
				if (!isNew)
				{
					if (IsEmptyField(remotePD.Name))
					{
						remotePD.Name = GetString(import.PDName, DataModelSizes.RemotePDs.Name);
					}
				}
				else
				{
					remotePD.Name = GetString(import.PDName, DataModelSizes.RemotePDs.Name);
				}

				if (!isNew)
				{
					if (IsEmptyField(remotePD.Marking))
					{
						remotePD.Marking = GetString(import.PDMark, DataModelSizes.RemotePDs.Marking);
					}
				}
				else
				{
					remotePD.Marking = GetString(import.PDMark, DataModelSizes.RemotePDs.Marking);
				}

				// The type is always replaced from the file, even for existing records.
				remotePD.Type = GetRemotePDType(import.PDType);

				if (!isNew)
				{
					if (IsEmptyField(remotePD.MACAddress))
					{
						remotePD.MACAddress = GetString(import.MAC, DataModelSizes.RemotePDs.MACAddress);
					}
				}
				else
				{
					remotePD.MACAddress = GetString(import.MAC, DataModelSizes.RemotePDs.MACAddress);
				}

				// The group and UID are replaced whenever the current value is zero or negative.
				if (remotePD.CLIQGroup <= 0)
				{
					remotePD.CLIQGroup = import.RefGroup;
				}

				if (remotePD.CLIQUID <= 0)
				{
					remotePD.CLIQUID = import.RefUID;
				}

				// Firmware is resolved exactly as in Save and always overwrites the stored
				// version.
				int firmwareID = import.PIDFirmwareHW;
				if (firmwareID == 0 || firmwareID == 999999999)
				{
					firmwareID = import.PIDFirmware;
				}

				if (firmwareID > 0)
				{
					SGUFISectionFirmwares_1_15 import_firmware;
					if (AdapterContext.ImportedData.Lookups.DictionaryFirmwares.TryGetValue(firmwareID, out import_firmware))
					{
						remotePD.FirmwareVersion = new FirmwareVersion(import_firmware.MajorVersion, import_firmware.MinorVersion, import_firmware.VersionStamp);
					}
					else
					{
						LogManager.LogException(new FirmwaresMissingFirmwareException(Matrix.GetTranslation(TranslationIDs.WallPDID), import.PID.ToString(), Matrix.GetTranslation(TranslationIDs.ELSFirmwareID), firmwareID.ToString()));
						throw new FirmwaresMissingFirmwareException(Matrix.GetTranslation(TranslationIDs.WallPDID), import.PID.ToString(), Matrix.GetTranslation(TranslationIDs.ELSFirmwareID), firmwareID.ToString());
					}
				}
				else
				{
					remotePD.FirmwareVersion = new FirmwareVersion();
				}

				if (!isNew)
				{
					if (IsEmptyField(remotePD.Hostname))
					{
						remotePD.Hostname = GetString(import.PDLabel, DataModelSizes.RemotePDs.Hostname);
					}
				}
				else
				{
					remotePD.Hostname = GetString(import.PDLabel, DataModelSizes.RemotePDs.Hostname);
				}

				// Status and Version are set only on creation, so existing records keep their
				// current values.
				if (isNew)
				{
					remotePD.Status = RemotePDStatus.Active;
				}

				if (isNew)
				{
					if (import.PDType == 4)
					{
						remotePD.Version = 2;
					}
					else
					{
						remotePD.Version = 1;
					}
				}

				var logManager = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ILogManager>();
				// New records use the ImportExtension action and increment both import counters.
				// Updates use UpdateExtension and leave the counters unchanged.
				if (isNew)
				{
					remotePDsService.CreateRemotePD(remotePD);
					AdapterContext.ImportedRemotePDs++;
					logManager.LogBusiness(new LogBusinessSGUFIImportMessage(logManager.GetCurrentUserInformation(), AdapterContext.ImportedData.System.SystemNr, Matrix.GetTranslation(TranslationIDs.WallPDID), LogBusinessEntityType.RemotePD, new LogBusinessCLIQEntityIDInformation(AACode.FromCLIQAACompany(AdapterContext.AACompany).ToLogBusiness(), AdapterContext.ImportedData.System.SystemNr, FCode.FromCLIQAPIFCode(GetFCodeFromRemotePDType(remotePD.Type)).ToLogBusiness(), remotePD.CLIQGroup, remotePD.CLIQUID), LogBusinessAction.ImportExtension));
					AdapterContext.Issues.ImportedCount++;
				}
				else
				{
					remotePDsService.UpdateRemotePD(remotePD);
					logManager.LogBusiness(new LogBusinessSGUFIImportMessage(logManager.GetCurrentUserInformation(), AdapterContext.ImportedData.System.SystemNr, Matrix.GetTranslation(TranslationIDs.WallPDID), LogBusinessEntityType.RemotePD, new LogBusinessCLIQEntityIDInformation(AACode.FromCLIQAACompany(AdapterContext.AACompany).ToLogBusiness(), AdapterContext.ImportedData.System.SystemNr, FCode.FromCLIQAPIFCode(GetFCodeFromRemotePDType(remotePD.Type)).ToLogBusiness(), remotePD.CLIQGroup, remotePD.CLIQUID), LogBusinessAction.UpdateExtension));
				}
			}
		}

		/// <summary>
		/// File type codes 2 and 4 become WallPD, and 3 becomes MobilePD. Any other code becomes
		/// None, without error.
		/// </summary>
		private RemotePDType GetRemotePDType(short import_filePDType)
		{
			// Convert remote PD type to Local Manager remote PD type:
			switch (import_filePDType)
			{
				case 2:
				case 4:
					return RemotePDType.WallPD;
				case 3:
					return RemotePDType.MobilePD;
				default:
					return RemotePDType.None;
			}
		}

		/// <summary>
		/// Any type other than WallPD or MobilePD, including None, is logged with the Unknown
		/// FCode.
		/// </summary>
		private CLIQAPIFCode GetFCodeFromRemotePDType(RemotePDType remotePDType)
		{
			switch (remotePDType)
			{
				case RemotePDType.WallPD:
					return CLIQAPIFCode.WallPD;
				case RemotePDType.MobilePD:
					return CLIQAPIFCode.MobilePD;
			}

			return CLIQAPIFCode.Unknown;
		}
	}
}
