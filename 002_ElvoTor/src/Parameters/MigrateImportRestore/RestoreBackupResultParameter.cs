using ElvoTor.FileFormats.Backup.Types;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.MigrateImportRestore
{
    /// <summary>
    /// Result of the restore of a backup that ran inside the progress view.
    /// </summary>
    public class RestoreBackupResultParameter : ParameterBase
    {
        public RestoreBackupResultParameter(MBImportResult result)
        {
            Result = result;
        }

        public MBImportResult Result { get; private set; }
    }
}
