using ElvoTor.FileFormats.Backup.Types;
using ElvoTor.Utils.Security;

namespace ElvoTor.FileFormats.Backup.Interfaces
{
    /// <summary>
    /// Writes full backup files (the whole database).
    /// </summary>
    public interface IFMBExporter
    {
        MBExportResult Export(string filePath, ProtectedString password);
    }
}
