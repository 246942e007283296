namespace ElvoTor.Types.MigrateImportRestore
{
    /// <summary>
    /// Which e-mail of a migrated person is kept.
    /// </summary>
    public enum MigrateEmailType
    {
        None,
        Email1,
        Email2,
        Email3
    }
}
