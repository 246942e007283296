using ElvoTor.FileFormats.DataModel;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.Types.MigrateImportRestore;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel
{
    /// <summary>
    /// An SGUFI file read for import, before it is saved.
    /// </summary>
    public class SGUFIImportContext
    {
        public SGUFIImportContext(SGUFIImportedData data, SGUFIImportMode importMode)
        {
            Data = data;
            ImportMode = importMode;
            Issues = new FileFormatsImportIssues();
        }

        /// <summary>
        /// Sections of the file.
        /// </summary>
        public SGUFIImportedData Data { get; private set; }

        /// <summary>
        /// How the file is imported.
        /// </summary>
        public SGUFIImportMode ImportMode { get; set; }

        /// <summary>
        /// How a migration file is saved.
        /// </summary>
        public MigrateBackupMode MigrateBackupMode { get; set; }

        /// <summary>
        /// Elements imported and skipped.
        /// </summary>
        public FileFormatsImportIssues Issues { get; private set; }
    }
}
