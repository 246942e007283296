namespace ElvoTor.Types.MigrateImportRestore
{
    /// <summary>
    /// Which phone of a migrated person is kept.
    /// </summary>
    public enum MigratePhoneType
    {
        None,
        Organization,
        Work,
        Work2,
        Mobile,
        Particular,
        Extension,
        System
    }
}
