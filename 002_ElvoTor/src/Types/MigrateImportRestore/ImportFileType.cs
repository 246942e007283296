namespace ElvoTor.Types.MigrateImportRestore
{
    /// <summary>
    /// Format of a file to import.
    /// </summary>
    public enum ImportFileType
    {
        None,
        ELS,
        XML
    }
}
