namespace ElvoTor.FileFormats.SGUFIEngine.Types
{
    /// <summary>
    /// How an SGUFI file is imported: as a new system, as an extension of the system, or replacing it.
    /// </summary>
    public enum SGUFIImportMode
    {
        FirstImport,
        Extension,
        Replacement
    }
}
