namespace ElvoTor.Types.MigrateImportRestore
{
    /// <summary>
    /// Operation chosen when no system is there yet.
    /// </summary>
    public enum MigrateImportRestoreOperation
    {
        None,
        Cancel,
        Migrate,
        Import,
        Restore,
        RestoreFull
    }
}
