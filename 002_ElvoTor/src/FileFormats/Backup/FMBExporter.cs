using System;
using System.IO;
using ElvoTor.Actions.Interfaces;
using ElvoTor.FileFormats.Backup.DataParts;
using ElvoTor.FileFormats.Backup.Interfaces;
using ElvoTor.FileFormats.Backup.Types;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;

namespace ElvoTor.FileFormats.Backup
{
    /// <summary>
    /// Writes a full backup (the whole database) inside the progress view, encrypted with the
    /// backup password.
    /// </summary>
    public class FMBExporter : IFMBExporter
    {
        #region Attributes

        private MBExportResult _Result = MBExportResult.UnknownError;

        #endregion

        #region Services

        private IProgressViewActions ProgressViewActions => ServiceLocator.Current.GetService<IProgressViewActions>();
        private ILanguageManager LanguageManager => ServiceLocator.Current.GetService<ILanguageManager>();
        private ILogManager LogManager => ServiceLocator.Current.GetService<ILogManager>();

        #endregion

        #region Public methods

        public MBExportResult Export(string filePath, ProtectedString password)
        {
            _Result = MBExportResult.UnknownError;
            ProgressViewActions.ShowProgressView(ViewProgressTaskIDs.ExportBackup,
                LanguageManager[CommonTexts.__ExportBackup_Title], true,
                LanguageManager[CommonTexts.__ExportBackup_Message],
                () => ExportFullBackup(filePath, password), true);
            return _Result;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// A cancelled or failed export leaves no file behind.
        /// </summary>
        private void ExportFullBackup(string filePath, ProtectedString password)
        {
            try
            {
                MBContext managerBackupContext = new MBContext();
                managerBackupContext.GetFullBackupContent();
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);
                using (FileStream fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                {
                    managerBackupContext.WriteFullBackupContent(fileStream, password);
                }
                _Result = MBExportResult.OK;
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception);
                _Result = exception is OperationCanceledException ? MBExportResult.Cancelled : MBExportResult.UnknownError;
                if (File.Exists(filePath))
                    File.Delete(filePath);
            }
            finally
            {
                ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.ExportBackup);
            }
        }

        #endregion
    }
}
