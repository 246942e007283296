using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Types.MigrateImportRestore;

namespace ElvoTor.Parameters.MigrateImportRestore
{
    /// <summary>
    /// Operation chosen in the migrate, import or restore view.
    /// </summary>
    public class MigrateImportRestoreOperationParameter : ParameterBase
    {
        public MigrateImportRestoreOperationParameter(MigrateImportRestoreOperation operation)
        {
            Operation = operation;
        }

        public MigrateImportRestoreOperation Operation { get; private set; }
    }
}
