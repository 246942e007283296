using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Types.MigrateImportRestore;

namespace ElvoTor.Parameters.Migration
{
    /// <summary>
    /// E-mail chosen for a migrated person, and whether it applies to all.
    /// </summary>
    public class MigrationSelectedPersonEmailParameter : ParameterBase
    {
        public MigrationSelectedPersonEmailParameter(MigrateEmailType selectedEmail, bool applyForAll)
        {
            SelectedEmail = selectedEmail;
            ApplyForAll = applyForAll;
        }

        public MigrateEmailType SelectedEmail { get; private set; }
        public bool ApplyForAll { get; private set; }
    }
}
