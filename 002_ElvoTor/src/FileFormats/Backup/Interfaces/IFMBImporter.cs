using ElvoTor.FileFormats.Backup.Types;
using ElvoTor.Utils.Security;

namespace ElvoTor.FileFormats.Backup.Interfaces
{
    /// <summary>
    /// Restores full backup files (the whole database).
    /// </summary>
    public interface IFMBImporter
    {
        MBImportResult Import(string filePath, ProtectedString password);
        MBImportResult LoadDemoData(string filePath, ProtectedString password);
        bool IsFullBackupFile(string filePath);
    }
}
