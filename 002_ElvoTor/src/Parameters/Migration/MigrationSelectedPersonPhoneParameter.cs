using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Types.MigrateImportRestore;

namespace ElvoTor.Parameters.Migration
{
    /// <summary>
    /// Phone chosen for a migrated person, and whether it applies to all.
    /// </summary>
    public class MigrationSelectedPersonPhoneParameter : ParameterBase
    {
        public MigrationSelectedPersonPhoneParameter(MigratePhoneType selectedPhone, bool applyForAll)
        {
            SelectedPhone = selectedPhone;
            ApplyForAll = applyForAll;
        }

        public MigratePhoneType SelectedPhone { get; private set; }
        public bool ApplyForAll { get; private set; }
    }
}
