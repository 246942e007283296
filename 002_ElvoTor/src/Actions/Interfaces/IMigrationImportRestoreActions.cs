namespace ElvoTor.Actions.Interfaces
{
    using ElvoTor.FileFormats.DataModel;
    using ElvoTor.Types.MigrateImportRestore;

    /// <summary>
    /// Definition of the migration, import and restore actions.
    /// </summary>
    public interface IMigrationImportRestoreActions
    {
        /// <summary>
        /// Shows the view where the user chooses to migrate, import or restore a system.
        /// </summary>
        /// <returns>Operation chosen</returns>
        MigrateImportRestoreOperation ShowMigrationImportRestoreView();

        /// <summary>
        /// Shows the report of a migration or import: the records imported and its issues.
        /// </summary>
        /// <param name="importIssues">Issues of the import</param>
        /// <param name="systemNumber">System imported</param>
        /// <param name="fileName">File imported</param>
        /// <param name="isExtension">If the import extends a system already there</param>
        void ShowImportingReportView(FileFormatsImportIssues importIssues, string systemNumber, string fileName, bool isExtension);
    }
}
