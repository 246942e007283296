namespace ElvoTor.Types.MigrateImportRestore
{
    /// <summary>
    /// How a migration file is saved: as the first system of a new database, as a new system, or over its system.
    /// </summary>
    public enum MigrateBackupMode
    {
        Initial,
        New,
        System
    }
}
