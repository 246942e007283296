/*
 * Database update 2043 adds a Version field to remote PDs, but runs its query script only if the
 * database manager reports update 1150 as not applied.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2043, "Add field Version to the RemotePDs table")]
    public class DBUpdate_2043 : DBUpdateBase
    {
        public DBUpdate_2043() : base() { }

        public override void Execute(IDatabaseConnection connection)
        {
            int dbUpdateId = 1150;
            // The manager comes from ServiceLocator, so it must be registered before this update
            // executes.
            IDatabaseManager databaseManager = ServiceLocator.Current.GetService<IDatabaseManager>();
            // When update 1150 is already applied on this connection, the method returns early and
            // leaves the schema as it is.
            if (databaseManager.IsDBUpdateApplied(dbUpdateId, connection))
                return;
            connection.CreateQuery(DBUpdatesUtils.GetRunQuery(DBUpdateId)).Execute();
        }
    }
}
