/*
 * Restores a backup that holds a single system. Import opens the progress view and runs
 * ImportSystemBackup inside it. ImportSystemBackup reads the whole file into an MBContext and
 * closes it, then calls RestoreSystemBackupData to write the data to the database inside one
 * transaction. The outcome is passed back to Import as a RestoreBackupResultParameter stored in
 * the ParameterManager. ParseSystemNumberFromFile and IsSystemBackupFile only read the file
 * header; they log any exception and return null or false instead.
 */
using System;
using System.IO;
using System.Transactions;
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.DataParts;
using ElvoTor.FileFormats.Backup.Interfaces;
using ElvoTor.FileFormats.Backup.Types;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Parameters.MigrateImportRestore;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.FileFormats.Backup
{
    /// <summary>
    /// Restores system backups (one system) inside the progress view.
    /// </summary>
    public class SMBImporter : ISMBImporter
    {
        #region Services

        private IProgressViewActions ProgressViewActions => ServiceLocator.Current.GetService<IProgressViewActions>();
        private ILanguageManager LanguageManager => ServiceLocator.Current.GetService<ILanguageManager>();
        private IParameterManager ParameterManager => ServiceLocator.Current.GetService<IParameterManager>();
        private ILogManager LogManager => ServiceLocator.Current.GetService<ILogManager>();
        private IMessageDialogManager MessageDialogManager => ServiceLocator.Current.GetService<IMessageDialogManager>();

        #endregion

        #region Public methods

        /// <summary>
        /// When the system must exist, it is replaced by the one of the backup. The result comes
        /// from the RestoreBackupResultParameter the import stores, UnknownError when none was.
        /// </summary>
        public MBImportResult Import(string filePath, bool systemMustExist)
        {
            // This catch covers failures of the progress view or of the parameter lookup, not of
            // the import itself, which has its own handler.
            try
            {
                ProgressViewActions.ShowProgressView(ViewProgressTaskIDs.ImportBackup,
                    LanguageManager[CommonTexts.__ImportBackup_Title], true,
                    LanguageManager[CommonTexts.__ImportBackup_Message],
                    () => ImportSystemBackup(filePath, systemMustExist), true);

                // ImportSystemBackup stores only OK or Cancelled. A damaged file or any other
                // failure stores nothing and so ends up as UnknownError here.
                if (ParameterManager.ExistsParameter<RestoreBackupResultParameter>())
                    return ParameterManager.GetParameter<RestoreBackupResultParameter>().Result;
                return MBImportResult.UnknownError;
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception);
                return MBImportResult.UnknownError;
            }
        }

        /// <summary>
        /// The system number from the header of a system backup; null when the file is none.
        /// </summary>
        public string ParseSystemNumberFromFile(string filePath)
        {
            try
            {
                using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    // Only the header is read. The stream is closed by the using block whether or
                    // not parsing succeeds.
                    return new MBContext().GetSystemNumberFromHeader(fileStream);
                }
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception);
                return null;
            }
        }

        public bool IsSystemBackupFile(string filePath)
        {
            try
            {
                using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    // False both for files with a different backup type and for files that cannot
                    // be opened or parsed.
                    return new MBContext().GetFileTypeFromHeader(fileStream) == ManagerBackupType.System;
                }
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception);
                return false;
            }
        }

        #endregion

        #region Private methods

        private void ImportSystemBackup(string filePath, bool systemMustExist)
        {
            try
            {
                MBContext managerBackupContext = new MBContext();
                managerBackupContext.BackupType = ManagerBackupType.System;
                ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.ImportBackup, LanguageManager[CommonTexts.__ImportFullBackup_ReadData], "");
                // The file is read completely and closed before the cancellation check and before
                // any database work begins.
                using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    managerBackupContext.GetRestoreSystemBackupContent(fileStream);
                }
                // Cancellation is checked only here. A cancel requested once the restore has
                // started is not noticed by this method.
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);
                RestoreSystemBackupData(managerBackupContext, systemMustExist);
                // OK is stored only after both reading and restoring have returned without an
                // exception.
                ParameterManager.AddParameter(new RestoreBackupResultParameter(MBImportResult.OK));
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception);
                // The two checks are independent. A cancellation records Cancelled, while an
                // InvalidDataException shows the damaged-file error but records no result. Any
                // other exception is only logged.
                if (exception is OperationCanceledException)
                {
                    ParameterManager.AddParameter(new RestoreBackupResultParameter(MBImportResult.Cancelled));
                }
                if (exception is InvalidDataException)
                {
                    MessageDialogManager.ShowError(LanguageManager[CommonTexts.__ImportFullBackup_Damaged]);
                }
            }
            finally
            {
                ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.ImportBackup);
            }
        }

        /// <summary>
        /// Deleting the system replaced and saving the backup happen in one transaction, with the
        /// MKS index turned off as for a full restore.
        /// </summary>
        private void RestoreSystemBackupData(MBContext managerBackupContext, bool systemMustExist)
        {
            IDatabaseManager databaseManager = ServiceLocator.Current.GetService<IDatabaseManager>();
            ICLIQAPITransceiver apiTransceiver = ServiceLocator.Current.GetService<ICLIQAPITransceiver>();
            try
            {
                // The MKS index is turned off before the transaction opens and turned back on in
                // the finally block, even when the restore throws.
                apiTransceiver.DisableAESSystemsMKSIndex();
                // The ?. on Complete allows GenerateAsyncTransactionScope to return null; using
                // accepts null, and the work then runs without a scope.
                using (TransactionScope transactionScope = databaseManager.GenerateAsyncTransactionScope())
                {
                    ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.ImportBackup, LanguageManager[CommonTexts.__ImportFullBackup_SavingData], "");
                    if (systemMustExist)
                    {
                        // The existing system is found by the number of the first system in the
                        // backup. An empty Systems list would throw here. Because the delete runs
                        // inside the scope, it is rolled back together with the restore if the
                        // scope is not completed.
                        SystemData system = ServiceLocator.Current.GetService<ISystemsTransceiver>().GetSystemBySystemNumber(managerBackupContext.Data.Systems.Systems[0].SystemNumber);
                        if (system != null)
                            ServiceLocator.Current.GetService<ISystemsActions>().DeleteSystemFromDatabase(system.ID);
                    }
                    managerBackupContext.RestoreSystemBackupData();
                    // Reached only when no step threw. Disposing a scope without calling Complete
                    // rolls the transaction back.
                    transactionScope?.Complete();
                }
            }
            finally
            {
                apiTransceiver.EnableAESSystemsMKSIndex();
            }
        }

        #endregion
    }
}
