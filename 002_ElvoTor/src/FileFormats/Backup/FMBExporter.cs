using ElvoTor.FileFormats.Backup.Interfaces;
using ElvoTor.FileFormats.Backup.Types;
using ElvoTor.Utils.Security;

namespace ElvoTor.FileFormats.Backup
{
    /// <summary>
    /// Writes a full backup (the whole database) inside the progress view, encrypted with the
    /// backup password.
    /// </summary>
    public class FMBExporter : MBExporterBase, IFMBExporter
    {
        #region Public methods

        public MBExportResult Export(string filePath, ProtectedString password)
        {
            return Export(filePath, context => context.GetFullBackupContent(), (context, stream) => context.WriteFullBackupContent(stream, password));
        }

        #endregion
    }
}
