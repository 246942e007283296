/*
 * Base for the classes that write backup files. Export opens the progress view and gives it
 * ExportBackup as the work to run. ExportBackup has getContent fill a new MBContext, then has
 * writeContent write that context to a newly created file. The outcome returns to Export through
 * the _Result field, which both methods share.
 */
using System;
using System.IO;
using ElvoTor.Actions.Interfaces;
using ElvoTor.FileFormats.Backup.DataParts;
using ElvoTor.FileFormats.Backup.Types;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.FileFormats.Backup
{
    /// <summary>
    /// Writes a backup file inside the progress view.
    /// </summary>
    public abstract class MBExporterBase
    {
        #region Attributes

        /// <summary>
        /// Reset at the start of each Export. It holds UnknownError unless ExportBackup sets
        /// another value.
        /// </summary>
        private MBExportResult _Result = MBExportResult.UnknownError;

        #endregion

        #region Services

        private IProgressViewActions ProgressViewActions => ServiceLocator.Current.GetService<IProgressViewActions>();
        private ILanguageManager LanguageManager => ServiceLocator.Current.GetService<ILanguageManager>();
        private ILogManager LogManager => ServiceLocator.Current.GetService<ILogManager>();

        #endregion

        #region Protected methods

        /// <summary>
        /// Reads the backup's content into a backup context, then writes it to the file.
        /// </summary>
        protected MBExportResult Export(string filePath, Action<MBContext> getContent, Action<MBContext, Stream> writeContent)
        {
            _Result = MBExportResult.UnknownError;
            ProgressViewActions.ShowProgressView(ViewProgressTaskIDs.ExportBackup,
                LanguageManager[CommonTexts.__ExportBackup_Title], true,
                LanguageManager[CommonTexts.__ExportBackup_Message],
                () => ExportBackup(filePath, getContent, writeContent), true);
            // Read after ShowProgressView returns. It is whatever ExportBackup last set, or
            // UnknownError if the work never ran.
            return _Result;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// A cancelled or failed export leaves no file behind.
        /// </summary>
        private void ExportBackup(string filePath, Action<MBContext> getContent, Action<MBContext, Stream> writeContent)
        {
            try
            {
                MBContext managerBackupContext = new MBContext();
                getContent(managerBackupContext);
                // Cancellation is checked once, between reading the content and opening the file.
                // The catch block turns an OperationCanceledException into the Cancelled result.
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);
                // FileMode.Create truncates any existing file at this path. The delete in the
                // catch block then removes that file as well, if writing fails.
                using (FileStream fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                {
                    writeContent(managerBackupContext, fileStream);
                }
                _Result = MBExportResult.OK;
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception);
                // Only a cancellation is reported separately; every other exception gives
                // UnknownError.
                _Result = exception is OperationCanceledException ? MBExportResult.Cancelled : MBExportResult.UnknownError;
                if (File.Exists(filePath))
                    File.Delete(filePath);
            }
            finally
            {
                // The progress view is closed in every case, whether the export succeeded, failed
                // or was cancelled.
                ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.ExportBackup);
            }
        }

        #endregion
    }
}
