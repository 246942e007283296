using ElvoTor.FileFormats.Backup.Types;

namespace ElvoTor.FileFormats.Backup.Interfaces
{
    /// <summary>
    /// Writes system backup files (one system).
    /// </summary>
    public interface ISMBExporter
    {
        MBExportResult Export(string filePath, int idSystem);
    }
}
