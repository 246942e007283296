/*
 * Wraps one MigrationSystemListItem chosen at construction; the private setter keeps it fixed for
 * the object's lifetime.
 */
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.UIModel.Migration;

namespace ElvoTor.Parameters.Migration
{
    public class MigrationSelectedSystemParameter : ParameterBase
    {
        public MigrationSelectedSystemParameter(MigrationSystemListItem selectedSystem)
        {
            SelectedSystem = selectedSystem;
        }

        public MigrationSystemListItem SelectedSystem { get; private set; }
    }
}
