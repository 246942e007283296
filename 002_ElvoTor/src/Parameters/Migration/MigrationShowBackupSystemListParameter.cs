/*
 * Holds the ObservableCollection of MigrationSystemListItem given to the constructor; the same
 * instance is kept, so later additions or removals show through Systems.
 */
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.UIModel.Migration;
using System.Collections.ObjectModel;

namespace ElvoTor.Parameters.Migration
{
    public class MigrationShowBackupSystemListParameter : ParameterBase
    {
        public MigrationShowBackupSystemListParameter(ObservableCollection<MigrationSystemListItem> systems)
        {
            Systems = systems;
        }

        public ObservableCollection<MigrationSystemListItem> Systems { get; private set; }
    }
}
