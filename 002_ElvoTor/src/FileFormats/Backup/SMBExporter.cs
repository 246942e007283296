using ElvoTor.FileFormats.Backup.Interfaces;
using ElvoTor.FileFormats.Backup.Types;

namespace ElvoTor.FileFormats.Backup
{
    /// <summary>
    /// Writes a system backup (one system) inside the progress view.
    /// </summary>
    public class SMBExporter : MBExporterBase, ISMBExporter
    {
        #region Public methods

        public MBExportResult Export(string filePath, int idSystem)
        {
            return Export(filePath, context => context.GetSystemBackupContent(idSystem), (context, stream) => context.WriteSystemBackupContent(stream));
        }

        #endregion
    }
}
