/*
 * Outcome of a migrate, import or restore operation: which operation ran, whether it completed,
 * and whether issues arose. The values are fixed at construction because the setters are private.
 */
namespace ElvoTor.Types.MigrateImportRestore
{
    public class MigrateImportRestoreResult
    {
        public MigrateImportRestoreResult(MigrateImportRestoreOperation operation, bool completedOK, bool issues = false)
        {
            Operation = operation;
            CompletedOK = completedOK;
            Issues = issues;
        }

        public MigrateImportRestoreOperation Operation { get; private set; }
        public bool CompletedOK { get; private set; }
        public bool Issues { get; private set; }
    }
}
