namespace ElvoTor.FileFormats.XML.Interfaces
{
    /// <summary>
    /// Writes a system as an XML locking system file.
    /// </summary>
    public interface IXMLExporter
    {
        /// <summary>
        /// Writes the system to the file; false when it could not be written.
        /// </summary>
        bool Export(string fileName, int idSystem);
    }
}
