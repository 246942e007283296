using ElvoTor.FileFormats.Backup.Types;

namespace ElvoTor.FileFormats.Backup.Interfaces
{
    /// <summary>
    /// Restores system backup files (one system).
    /// </summary>
    public interface ISMBImporter
    {
        MBImportResult Import(string filePath, bool systemMustExist);
        string ParseSystemNumberFromFile(string filePath);
        bool IsSystemBackupFile(string filePath);
    }
}
