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

namespace ElvoTor.FileFormats.Backup
{
    /// <summary>
    /// Writes a system backup (one system) inside the progress view.
    /// </summary>
    public class SMBExporter : ISMBExporter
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

        public MBExportResult Export(string filePath, int idSystem)
        {
            _Result = MBExportResult.UnknownError;
            ProgressViewActions.ShowProgressView(ViewProgressTaskIDs.ExportBackup,
                LanguageManager[CommonTexts.__ExportBackup_Title], true,
                LanguageManager[CommonTexts.__ExportBackup_Message],
                () => ExportSystemBackup(filePath, idSystem), true);
            return _Result;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// A cancelled or failed export leaves no file behind.
        /// </summary>
        private void ExportSystemBackup(string filePath, int idSystem)
        {
            try
            {
                MBContext managerBackupContext = new MBContext();
                managerBackupContext.GetSystemBackupContent(idSystem);
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);
                using (FileStream fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                {
                    managerBackupContext.WriteSystemBackupContent(fileStream);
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
