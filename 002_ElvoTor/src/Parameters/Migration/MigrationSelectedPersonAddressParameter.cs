using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Types.MigrateImportRestore;

namespace ElvoTor.Parameters.Migration
{
    /// <summary>
    /// Address chosen for a migrated person, and whether it applies to all.
    /// </summary>
    public class MigrationSelectedPersonAddressParameter : ParameterBase
    {
        public MigrationSelectedPersonAddressParameter(MigrateAddressType selectedAddress, bool applyForAll)
        {
            SelectedAddress = selectedAddress;
            ApplyForAll = applyForAll;
        }

        public MigrateAddressType SelectedAddress { get; private set; }
        public bool ApplyForAll { get; private set; }
    }
}
