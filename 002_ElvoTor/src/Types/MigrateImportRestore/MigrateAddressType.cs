namespace ElvoTor.Types.MigrateImportRestore
{
    /// <summary>
    /// Which address of a migrated person is kept.
    /// </summary>
    public enum MigrateAddressType
    {
        None,
        Work,
        Particular
    }
}
