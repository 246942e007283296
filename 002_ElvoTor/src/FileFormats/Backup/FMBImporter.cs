/*
 * Imports a password-protected full backup file into the application's database, or loads demo
 * data from such a file, and reports the outcome as an MBImportResult. Import hands
 * ImportFullBackup to a progress view as its work. That worker returns nothing: it records its
 * outcome as a RestoreBackupResultParameter in the parameter manager, and Import and LoadDemoData
 * read that parameter afterwards. Before restoring, the backup's system numbers are checked
 * against the installed license, and the user may be asked for a different license file. The
 * restore then deletes the current systems and configuration and writes the backup data inside one
 * transaction scope. The supervisor password file and the previous license file are set aside
 * first and put back if the steps after them fail.
 */
using System;
using System.IO;
using System.Reflection;
using System.Transactions;

using Telerik.Windows.Controls;

using CSUtils = ElvoTor.Utils;
using CSDataModel = ElvoTor.DataModel;
using CSTransceivers = ElvoTor.Transceivers.Interfaces;
using CSManagers = ElvoTor.Managers;
using CSParameters = ElvoTor.Parameters;
using CSActions = ElvoTor.Actions;
using CSUIModel = ElvoTor.UIModel;
using CSServices = ElvoTor.Services.Interfaces;
using CSBackup = ElvoTor.FileFormats.Backup;

namespace ElvoTor.FileFormats.Backup
{
	/// <summary>
	/// Every service is resolved through the service locator, either on first use by the properties
	/// below or locally inside a method.
	/// </summary>
	public class FMBImporter : Interfaces.IFMBImporter
	{
		#region Attributes

		/// <summary>
		/// Cache fields for the lazily resolved services; each stays null until its property is
		/// first read.
		/// </summary>
		CSActions.Interfaces.IProgressViewActions _ProgressViewActions = null;
		CSManagers.Languages.Interfaces.ILanguageManager _LanguageManager = null;
		CSManagers.Parameters.Interfaces.IParameterManager _ParameterManager = null;
		CSManagers.Logs.Interfaces.ILogManager _LogManager = null;
		CSManagers.MessageDialogs.Interfaces.IMessageDialogManager _MessageDialogManager = null;
		/// <summary>
		/// Holds the path chosen in OpenLicenseFile, which runs on the UI dispatcher, so that
		/// ImportFullBackup can read it afterwards; a null value there means the dialog was
		/// cancelled.
		/// </summary>
		string _LicenseFilePath = "";
		
		#endregion

		#region Actions services

		private CSActions.Interfaces.IProgressViewActions ProgressViewActions
		{
			get
			{
				// The service is resolved once and cached; the other service properties follow the
				// same pattern.
				if (_ProgressViewActions == null)
				{
					_ProgressViewActions = CSUtils.DependencyInjection.ServiceLocator.Current.GetService<CSActions.Interfaces.IProgressViewActions>();
				}
				return _ProgressViewActions;
			}
		}

		#endregion

		#region Manager services

		private CSManagers.Languages.Interfaces.ILanguageManager LanguageManager
		{
			get
			{
				if (_LanguageManager == null)
				{
					_LanguageManager = CSUtils.DependencyInjection.ServiceLocator.Current.GetService<CSManagers.Languages.Interfaces.ILanguageManager>();
				}
				return _LanguageManager;
			}
		}

		private CSManagers.Parameters.Interfaces.IParameterManager ParameterManager
		{
			get
			{
				if (_ParameterManager == null)
				{
					_ParameterManager = CSUtils.DependencyInjection.ServiceLocator.Current.GetService<CSManagers.Parameters.Interfaces.IParameterManager>();
				}
				return _ParameterManager;
			}
		}

		private CSManagers.Logs.Interfaces.ILogManager LogManager
		{
			get
			{
				if (_LogManager == null)
				{
					_LogManager = CSUtils.DependencyInjection.ServiceLocator.Current.GetService<CSManagers.Logs.Interfaces.ILogManager>();
				}
				return _LogManager;
			}
		}

		private CSManagers.MessageDialogs.Interfaces.IMessageDialogManager MessageDialogManager
		{
			get
			{
				if (_MessageDialogManager == null)
				{
					_MessageDialogManager = CSUtils.DependencyInjection.ServiceLocator.Current.GetService<CSManagers.MessageDialogs.Interfaces.IMessageDialogManager>();
				}
				return _MessageDialogManager;
			}
		}

		#endregion

		#region Public methods

		public CSBackup.Types.MBImportResult Import(string filePath, CSUtils.Security.ProtectedString password)
		{
			try
			{
				// The work runs in the ImportBackup progress view, which can be cancelled;
				// ImportFullBackup reports its outcome only through the parameter manager.
				ProgressViewActions.ShowProgressView(
					CSUIModel.ViewProgressTasks.ViewProgressTaskIDs.ImportBackup,
					LanguageManager[CommonTexts.__ImportBackup_Title], true,
					LanguageManager[CommonTexts.__ImportBackup_Message], 
					() => ImportFullBackup(filePath, password), true
					);

				// The worker stores OK, or Cancelled on cancellation; when no result parameter
				// exists, the outcome is treated as UnknownError.
				if (ParameterManager.ExistsParameter<CSParameters.MigrateImportRestore.RestoreBackupResultParameter>())
					return ParameterManager.GetParameter<CSParameters.MigrateImportRestore.RestoreBackupResultParameter>().Result;
				else
					return CSBackup.Types.MBImportResult.UnknownError;
			}
			catch (TargetInvocationException exception)
			{
				// An inner OperationCanceledException maps to Cancelled; any other inner
				// exception, custom or not, maps to UnknownError without showing a dialog.
				LogManager.LogException(exception.InnerException);
				if (exception.InnerException is CSUtils.Exceptions.CustomException)
					return CSBackup.Types.MBImportResult.UnknownError;
				else if (exception.InnerException is OperationCanceledException)
					return CSBackup.Types.MBImportResult.Cancelled;
				else
					return CSBackup.Types.MBImportResult.UnknownError;
			}
			catch (CSUtils.Exceptions.CustomException exception)
			{
				LogManager.LogException(exception);
				// Only a CustomException raised directly here, not one wrapped in a
				// TargetInvocationException, is shown to the user.
				MessageDialogManager.ShowError(exception.ToUserText());
				return CSBackup.Types.MBImportResult.UnknownError;
			}
			catch (Exception exception)
			{
				LogManager.LogException(exception);
				return CSBackup.Types.MBImportResult.UnknownError;
			}
		}

		/// <summary>
		/// В настоящия момент демо данните не трябва да бъдат клонирани.
		/// </summary>
		public CSBackup.Types.MBImportResult LoadDemoData(string filePath, CSUtils.Security.ProtectedString password)
		{
			// Runs synchronously, with no progress view and no license check, and reads its result
			// from the same parameter that Import uses.
			try
			{
				LoadDemoDataContent(filePath, password);

				if (ParameterManager.ExistsParameter<CSParameters.MigrateImportRestore.RestoreBackupResultParameter>())
					return ParameterManager.GetParameter<CSParameters.MigrateImportRestore.RestoreBackupResultParameter>().Result;
				else
					return CSBackup.Types.MBImportResult.UnknownError;
			}
			catch (TargetInvocationException exception)
			{
				// Every wrapped exception, including a cancellation, ends as UnknownError here;
				// the CustomException branch gives the same result as the fallthrough.
				LogManager.LogException(exception.InnerException);
				if (exception.InnerException is CSUtils.Exceptions.CustomException)
					return CSBackup.Types.MBImportResult.UnknownError;

				return CSBackup.Types.MBImportResult.UnknownError;
			}
			catch (CSUtils.Exceptions.CustomException exception)
			{
				LogManager.LogException(exception);
				MessageDialogManager.ShowError(exception.ToUserText());
				return CSBackup.Types.MBImportResult.UnknownError;
			}
			catch (Exception exception)
			{
				LogManager.LogException(exception);
				return CSBackup.Types.MBImportResult.UnknownError;
			}
		}

        /// <summary>
        /// Reads only the file header through MBContext. Any exception, such as a missing file or
        /// an unreadable header, is logged and turned into false, and the stream is disposed in the
        /// finally block in every case.
        /// </summary>
        public bool IsFullBackupFile(string filePath)
		{
			FileStream fileStream = null;
			try
			{
				fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
				CSBackup.DataParts.MBContext managerBackupContext = new CSBackup.DataParts.MBContext();
				return managerBackupContext.GetFileTypeFromHeader(fileStream) == CSBackup.Types.ManagerBackupType.Full;
			}
			catch (TargetInvocationException exception)
			{
				LogManager.LogException(exception.InnerException);
				return false;
			}
			catch (CSUtils.Exceptions.CustomException exception)
			{
				LogManager.LogException(exception);
				return false;
			}
			catch (Exception exception)
			{
				LogManager.LogException(exception);
				return false;
			}
			finally
			{
				if (fileStream != null)
				{
					fileStream.Dispose();
					fileStream = null;
				}
			}
		}

		#endregion

		#region Private methods

		/// <summary>
		/// The worker for Import. It reads the backup, makes sure a license covering the backup's
		/// systems is installed, and restores the data. Whatever happens, the finally block writes
		/// the lock ID back to the configuration and either keeps or restores the license file.
		/// </summary>
		private void ImportFullBackup(string filePath, CSUtils.Security.ProtectedString password)
		{
			CSManagers.License.Interfaces.ICLIQLicenseManager licenseManager = CSUtils.DependencyInjection.ServiceLocator.Current.GetService<CSManagers.License.Interfaces.ICLIQLicenseManager>();
			CSServices.IConfigurationService configurationService = CSUtils.DependencyInjection.ServiceLocator.Current.GetService<CSServices.IConfigurationService>();
			FileStream fileStream = null;
			// A snapshot taken before IsCompatibleLicenseWithMKS overwrites the configured lock ID
			// once per backup system; the finally block writes this value back.
			byte[] oldDBLicenseCustomLockID = configurationService.Configuration.Other.DBLicenseCustomLockID;
			// Set only when the current license file was backed up, so the finally block knows
			// that a backup exists to delete or restore.
			bool licenseFileBackupExists = false;			
			// Set to false while a replacement license is being installed. If the import fails in
			// that window, the finally block restores the backed-up license file instead of
			// deleting it.
			bool reInstallLicenseFileBackup = true;
			try
			{
				fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
				CSBackup.DataParts.MBContext managerBackupContext = new CSBackup.DataParts.MBContext();
				managerBackupContext.BackupType = Types.ManagerBackupType.Full;
				ProgressViewActions.SetProgressViewText(CSUIModel.ViewProgressTasks.ViewProgressTaskIDs.ImportBackup,
					LanguageManager[CommonTexts.__ImportFullBackup_ReadData], "");
				// Cancellation checkpoints before and after reading the backup, which may take a
				// long time.
				ProgressViewActions.CancelIfNeeded(CSUIModel.ViewProgressTasks.ViewProgressTaskIDs.ImportBackup);
				// Fills the context with the backup content, using the password.
				managerBackupContext.GetRestoreFullBackupContent(fileStream, password);
				ProgressViewActions.CancelIfNeeded(CSUIModel.ViewProgressTasks.ViewProgressTaskIDs.ImportBackup);
				
				// Validate license
				if (IsCompatibleLicenseWithMKS(managerBackupContext) != 0)
				{
					// From here until the new license is accepted, any failure leads the finally
					// block to restore the original license file.
					reInstallLicenseFileBackup = false;
					if (licenseManager.IsLicenseFileFound())
					{
						// The flag is set even when the backup call reports failure, because its
						// return value is not checked.
						bool backupResult = licenseManager.DoLicenseFileBackup();
						licenseFileBackupExists = true;
					}
					// Informs the user before the license file dialog opens on the UI thread.
					var result = MessageDialogManager.ShowInformation_Select(LanguageManager[CommonTexts.__ActivateBackupLicense_Message]);
					// Get license file from user
					System.Windows.Application.Current.Dispatcher.Invoke(() => { OpenLicenseFile(); });
					// License file path is empty => cancel process
					if (_LicenseFilePath == null)
						throw new OperationCanceledException();
					// A license that fails to install aborts the import; the finally block then
					// restores the previous license file.
					if (licenseManager.InstallLicense(_LicenseFilePath) == false)
					{
						LogManager.LogTechnical("InstallLicense ERROR");
						MessageDialogManager.ShowInformation(LanguageManager[CommonTexts.__ActivateBackupLicense_Problem]);
						throw new Exception("Problem in license active process. Wrong license");
					}
					// A second check against the newly installed license. A result of 1 means no
					// backup system matched. A result of 2 means a system matched, but the backup
					// holds several systems and the license does not allow more than one.
					int licenseCompatible = IsCompatibleLicenseWithMKS(managerBackupContext);
					if (licenseCompatible != 0)
					{
						LogManager.LogTechnical("#260204110913#");
						// The rejected license is removed; the finally block then restores the
						// backed-up file, because reInstallLicenseFileBackup is still false.
						bool unInstallResult = licenseManager.UninstallLicense();
						// 1 - LICENSE_NO_SYSTEM
						if (licenseCompatible == 1)
						{
							MessageDialogManager.ShowInformation(LanguageManager[CommonTexts.__BackupLicense_NoSystem]);
							throw new Exception("Lisence has no MKS");
						}
						else
						{
							MessageDialogManager.ShowInformation(LanguageManager[CommonTexts.__BackupLicense_NotPermitMultipleSystems]);
							throw new Exception("Lisence not permit multiple systems");
						}
					}
					// Keeps the lock ID that the successful check just persisted for the matching
					// system, so the finally block writes that value back instead of the old one.
					oldDBLicenseCustomLockID = configurationService.Configuration.Other.DBLicenseCustomLockID;
					// The new license is kept, so the finally block deletes the license file
					// backup instead of restoring it.
					reInstallLicenseFileBackup = true;
				}
				// When no lock ID was configured at the start, the value now in the configuration
				// is kept. If the first check passed, that is the ID generated for the first
				// matching system: with systems A and B where only B matches, the ID for A is
				// written, then the ID for B, so B's ID is kept.
				if (oldDBLicenseCustomLockID == null)
				{
					oldDBLicenseCustomLockID = configurationService.Configuration.Other.DBLicenseCustomLockID;
				}
				// Restore data
				RestoreFullBackupData(managerBackupContext);
				ProgressViewActions.CancelIfNeeded(CSUIModel.ViewProgressTasks.ViewProgressTaskIDs.ImportBackup);
				// OK is stored only after the restore and the last cancellation checkpoint have
				// succeeded.
				ParameterManager.AddParameter(new CSParameters.MigrateImportRestore.RestoreBackupResultParameter(Types.MBImportResult.OK));
			}
			catch (Exception exception)
			{
				// Cancelled is the only outcome stored here; other failures store nothing, so
				// Import falls back to UnknownError when it reads the parameter.
				if (exception is OperationCanceledException)
				{
					ParameterManager.AddParameter(new CSParameters.MigrateImportRestore.RestoreBackupResultParameter(Types.MBImportResult.Cancelled));
				}
				// A damaged backup also gets its own error message before the exception is handed
				// on.
				if (exception is InvalidDataException)
				{
					MessageDialogManager.ShowError(LanguageManager[CommonTexts.__ImportFullBackup_Damaged]);
				}
				ProgressViewActions.CloseViewProgress(CSUIModel.ViewProgressTasks.ViewProgressTaskIDs.ImportBackup);
				// The view is closed and the exception is handed to the progress task, so the
				// failure reaches the caller of ShowProgressView.
				ProgressViewActions.ThrowProgressException(CSUIModel.ViewProgressTasks.ViewProgressTaskIDs.ImportBackup, exception);
			}
			finally
			{
				if (fileStream != null)
				{
					fileStream.Dispose();
					fileStream = null;
				}
				CSDataModel.Configuration configuration = configurationService.GetConfiguration();
				// The check loop may have left another system's lock ID in the configuration; this
				// puts back the snapshot, or the ID kept after a successful license change, and
				// persists it.
				configurationService.Configuration.Other.DBLicenseCustomLockID = oldDBLicenseCustomLockID;
				configurationService.UpdateConfiguration(configurationService.Configuration);
				// The license file backup is deleted when no license change was attempted, or when
				// the new license was accepted.
				if (reInstallLicenseFileBackup == true)
				{
					if (licenseFileBackupExists == true)
					{
						bool deleteResult00 = licenseManager.DeleteLicenceFileBackup();
					}
				}
				// The original license file is restored when a license change started but did not
				// finish.
				if (licenseFileBackupExists == true && reInstallLicenseFileBackup == false)
				{
					bool restoreResult = licenseManager.RestoreLicenseFileBackup();
				}
				// Closes the progress view on success as well; on failure the catch block has
				// already closed it once.
				ProgressViewActions.CloseViewProgress(CSUIModel.ViewProgressTasks.ViewProgressTaskIDs.ImportBackup);
			}
		}
		/// <summary>
		/// Reads the backup the same way as a full import. Exceptions are not caught here; they
		/// propagate to LoadDemoData, which maps them to a result. OK is stored only after
		/// RestoreDemoData returns.
		/// </summary>
		private void LoadDemoDataContent(string filePath, CSUtils.Security.ProtectedString password)
		{
			FileStream fileStream = null;
			try
			{
				fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
				CSBackup.DataParts.MBContext managerBackupContext = new CSBackup.DataParts.MBContext();
				managerBackupContext.BackupType = Types.ManagerBackupType.Full;
				managerBackupContext.GetRestoreFullBackupContent(fileStream, password);

				// Restore Demo Data
				RestoreDemoData(managerBackupContext);

				ParameterManager.AddParameter(new CSParameters.MigrateImportRestore.RestoreBackupResultParameter(Types.MBImportResult.OK));
			}
			finally
			{
				if (fileStream != null)
				{
					fileStream.Dispose();
					fileStream = null;
				}
			}
		}

		/// <summary>
		/// Runs through the application dispatcher because it opens a file dialog. It stores the
		/// chosen path in _LicenseFilePath for ImportFullBackup to read.
		/// </summary>
		private void OpenLicenseFile()
		{

			CSManagers.FileDialogs.Interfaces.IFileDialogManager fileDialogManager = CSUtils.DependencyInjection.ServiceLocator.Current.GetService<CSManagers.FileDialogs.Interfaces.IFileDialogManager>();
			// User select license file
			_LicenseFilePath = fileDialogManager.ShowLicenseOpenDialog();
		}

		private void RestoreDemoData(CSBackup.DataParts.MBContext managerBackupContext)
		{
			managerBackupContext.RestoreDemoData();
		}

		/// <summary>
		/// The MKS index is disabled for the whole restore and re-enabled in the finally block,
		/// even when the restore fails.
		/// </summary>
		private void RestoreFullBackupData(CSBackup.DataParts.MBContext managerBackupContext)
		{
			CSManagers.Database.Interfaces.IDatabaseManager databaseManager = CSUtils.DependencyInjection.ServiceLocator.Current.GetService<CSManagers.Database.Interfaces.IDatabaseManager>();
			CSTransceivers.ICLIQAPITransceiver apiTransceiver = CSUtils.DependencyInjection.ServiceLocator.Current.GetService<CSTransceivers.ICLIQAPITransceiver>();
			bool transactionCompleted = false;
			try
			{
				apiTransceiver.DisableAESSystemsMKSIndex();
				// Deletion and restore share one transaction scope. If Complete is not reached,
				// disposing the scope rolls the work back, and the finally block puts back the
				// supervisor password file.
				using (TransactionScope transactionScope = databaseManager.GenerateAsyncTransactionScope())
				{
					ProgressViewActions.SetProgressViewText(CSUIModel.ViewProgressTasks.ViewProgressTaskIDs.ImportBackup,
						LanguageManager[CommonTexts.__ImportFullBackup_DeletingData], "");
					ProgressViewActions.CancelIfNeeded(CSUIModel.ViewProgressTasks.ViewProgressTaskIDs.ImportBackup);

					// Delete all data in current db
					DeleteAllSystems();
					// The password file is copied aside before the backup data replaces the
					// current data.
					BackupSupervisorPasswordFile();

					ProgressViewActions.SetProgressViewText(CSUIModel.ViewProgressTasks.ViewProgressTaskIDs.ImportBackup,
						LanguageManager[CommonTexts.__ImportFullBackup_SavingData], "");
					ProgressViewActions.CancelIfNeeded(CSUIModel.ViewProgressTasks.ViewProgressTaskIDs.ImportBackup);
					// Restore system backup data
					managerBackupContext.RestoreSystemBackupData();

					transactionScope?.Complete();
					// The flag is set even when the scope is null, so the saved password copy is
					// then deleted rather than restored.
					transactionCompleted = true;
				}	
			}
			finally
			{
				if (transactionCompleted == false)
				{
					CopyBack_SupervisorPasswordFile();
				}
				else
				{
					DeleteBackupFilesOfSupervisorPasswordFile();
				}
				apiTransceiver.EnableAESSystemsMKSIndex();
			}
		}
		/// <summary>
		/// Deletes each system by ID, then the configuration, the counters, the columns selected by
		/// the arguments 0 and 0, and the hand-out text templates.
		/// </summary>
		private void DeleteAllSystems()
		{
			CSTransceivers.ISystemsTransceiver systemsTransceiver = CSUtils.DependencyInjection.ServiceLocator.Current.GetService<CSTransceivers.ISystemsTransceiver>();
			CSActions.Interfaces.ISystemsActions systemsActions = CSUtils.DependencyInjection.ServiceLocator.Current.GetService<CSActions.Interfaces.ISystemsActions>();
			// Delete all systems
			System.Collections.ObjectModel.ObservableCollection<CSDataModel.SystemData> systems = systemsTransceiver.GetSystems();
			// The count is read once, before any system is deleted.
			for (int i = 0, iMax = systems.Count; i < iMax; i++)
			{
				CSDataModel.SystemData system = systems[i];
				systemsActions.DeleteSystemFromDatabase(system.ID);
			}
			CSUtils.DependencyInjection.ServiceLocator.Current.GetService<CSTransceivers.IConfigurationTransceiver>().DeleteConfiguration();
			CSUtils.DependencyInjection.ServiceLocator.Current.GetService<CSTransceivers.ICountersTransceiver>().DeleteCounters();
			CSUtils.DependencyInjection.ServiceLocator.Current.GetService<CSTransceivers.IColumnsTransceiver>().DeleteColumnsByUser(0, 0);
			CSUtils.DependencyInjection.ServiceLocator.Current.GetService<CSTransceivers.IHandOutInTextTemplatesTransceiver>().DeleteHandOutInTextTemplates();
		}

		/// <summary>
		/// Acts only if a saved copy exists, so it does nothing when no password file was present
		/// before the restore.
		/// </summary>
		private void CopyBack_SupervisorPasswordFile()
		{
			CSUtils.Users.SupervisorPasswordFileManager passwordFileManager = new CSUtils.Users.SupervisorPasswordFileManager();

			if (passwordFileManager.ExistsBackupSupervisorPasswordFile())
				passwordFileManager.RestoreBackupSupervisorPasswordFile();
		}

		/// <summary>
		/// Acts only when a password file exists to copy.
		/// </summary>
		private void BackupSupervisorPasswordFile()
		{
			CSUtils.Users.SupervisorPasswordFileManager passwordFileManager = new CSUtils.Users.SupervisorPasswordFileManager();

			if (passwordFileManager.ExistsPasswordFile())
				passwordFileManager.BackupSupervisorPasswordFile();
		}

		/// <summary>
		/// Removes the saved copy after a completed transaction, when it is no longer needed.
		/// </summary>
		private void DeleteBackupFilesOfSupervisorPasswordFile()
		{
			CSUtils.Users.SupervisorPasswordFileManager passwordFileManager = new CSUtils.Users.SupervisorPasswordFileManager();

			if (passwordFileManager.ExistsBackupSupervisorPasswordFile())
				passwordFileManager.DeleteBackupSupervisorPasswordFile();
		}

		/// <summary>
		/// Returns 0 when compatible, 1 when no system matched, and 2 when multiple systems are not
		/// licensed. Before each check, the lock ID for that system is generated and persisted. The
		/// first matching system decides the result: with three systems where the second matches
		/// and the license is not multi-system, the result is 2. An empty system list or any
		/// exception gives 1.
		/// </summary>
		private int IsCompatibleLicenseWithMKS(CSBackup.DataParts.MBContext managerBackupContext)
		{
			try
			{
				CSActions.Interfaces.ILicenseActions licenseActions = CSUtils.DependencyInjection.ServiceLocator.Current.GetService<CSActions.Interfaces.ILicenseActions>();
				CSManagers.License.Interfaces.ICLIQLicenseManager licenseManager = CSUtils.DependencyInjection.ServiceLocator.Current.GetService<CSManagers.License.Interfaces.ICLIQLicenseManager>();
				CSServices.IConfigurationService configurationService = CSUtils.DependencyInjection.ServiceLocator.Current.GetService<CSServices.IConfigurationService>();
				var systemCount = managerBackupContext.Data.Systems.Systems.Count;
				for (int i = 0, iMax = systemCount; i < iMax; i++)
				{
					string licenseSchematicNumber = managerBackupContext.Data.Systems.Systems[i].SystemNumber;
					configurationService.Configuration.Other.DBLicenseCustomLockID = licenseManager.GenerateDatabaseCustomLockID(licenseSchematicNumber);
					configurationService.UpdateConfiguration(configurationService.Configuration);
					if (licenseActions.IsCompatibleLicenseWithMKS(licenseSchematicNumber))
					{
						// Not multiple
						if (systemCount > 1)
						{
							// The multi-system check depends only on the number of systems in the
							// backup, not on which system matched.
							if (licenseManager.IsMultiSystemLicensed() == false)
								return 2;
						}
						return 0;
					}
				}
				return 1;
			}
			catch (Exception exception)
			{
				LogManager.LogException(exception);
				return 1;
			}
		}
		#endregion

	}
}
