namespace ElvoTor.FileFormats.XML.DataModel
{
    /// <summary>
    /// How an XML file is imported: as a new system, as an extension of the system, or replacing it.
    /// </summary>
    public enum XMLImportMode
    {
        FirstImport,
        Extension,
        Replacement
    }
}
