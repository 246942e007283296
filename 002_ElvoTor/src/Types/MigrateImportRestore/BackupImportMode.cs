namespace ElvoTor.Types.MigrateImportRestore
{
    /// <summary>
    /// How a system backup is restored: First when no system is there yet.
    /// </summary>
    public enum BackupImportMode
    {
        First
    }
}
