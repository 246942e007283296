using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.FileFormats.DataModel;
using ElvoTor.Parameters.MigrateImportRestore;
using ElvoTor.Types.MigrateImportRestore;
using ElvoTor.Views.MigrateImportRestore;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Shows the views of the migration, import and restore of a system.
    /// </summary>
    public class MigrationImportRestoreActions : ActionsBase, IMigrationImportRestoreActions
    {
        /// <summary>
        /// Shows the view where the user chooses to migrate, import or restore a system.
        /// </summary>
        /// <returns>Operation chosen; Cancel where the view is closed without one</returns>
        public MigrateImportRestoreOperation ShowMigrationImportRestoreView()
        {
            LogManager.LogTechnical("Show migrate import restore view.");
            ViewManager.ShowViewDialog<ViewMigrateImportRestore>("VIEW_NAME_MIGRATE_IMPORT_RESTORE");

            if (!ParameterManager.ExistsParameter<MigrateImportRestoreOperationParameter>())
            {
                return MigrateImportRestoreOperation.Cancel;
            }

            return ParameterManager.GetParameter<MigrateImportRestoreOperationParameter>().Operation;
        }

        /// <summary>
        /// Shows the report of a migration or import: the records imported and its issues.
        /// </summary>
        /// <param name="importIssues">Issues of the import</param>
        /// <param name="systemNumber">System imported</param>
        /// <param name="fileName">File imported</param>
        /// <param name="isExtension">If the import extends a system already there</param>
        public void ShowImportingReportView(FileFormatsImportIssues importIssues, string systemNumber, string fileName, bool isExtension)
        {
            LogManager.LogTechnical("Show import report: MKS = " + systemNumber + ", file = " + fileName + ", extension = " + isExtension + ", issues = " + importIssues.Issues.Count);
            ParameterManager.AddParameter(new ShowImportReportIssuesParameter(importIssues));
            ViewManager.ShowViewDialog<ViewImportReport>("VIEW_NAME_IMPORT_REPORT");
        }
    }
}
