namespace ElvoTor.Actions.Interfaces
{
    using ElvoTor.Types.MigrateImportRestore;

    /// <summary>
    /// Definition of the Backup actions.
    /// </summary>
    public interface IBackupActions
    {
        /// <summary>
        /// Full database backup
        /// </summary>
        void DoFullDatabaseBackup(bool automatic = false);

        /// <summary>
        /// System backup
        /// </summary>
        void DoSystemBackup(bool automatic = false);

        /// <summary>
        /// Restore full database backup
        /// </summary>
        /// <param name="filenameToImport"></param>
        /// <returns></returns>
        MigrateImportRestoreResult RestoreFullBackup(string filenameToImport);

        /// <summary>
        /// Restore system backup
        /// </summary>
        MigrateImportRestoreResult RestoreSystemBackup(string filenameToImport, bool terminateApplicationWhenDone, bool systemMustExist, BackupImportMode mode);
    }
}
