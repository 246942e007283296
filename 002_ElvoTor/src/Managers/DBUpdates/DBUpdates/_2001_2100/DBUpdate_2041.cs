/*
 * Database update 2041 adds Version and KV2HmacKey fields to the system-keys table, but runs its
 * query script only if the manager reports update 1148 as not applied.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Utils.DependencyInjection;
namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2041, "Add fields Version and KV2HmacKey to the AES_SystemKeys table")]
    public class DBUpdate_2041 : DBUpdateBase
    {
        public DBUpdate_2041() : base() { }

        public override void Execute(IDatabaseConnection connection)
        {
            int dbUpdateId = 1148;
            // IDatabaseManager is resolved through ServiceLocator at run time, so it must be
            // registered before this update executes.
            IDatabaseManager databaseManager = ServiceLocator.Current.GetService<IDatabaseManager>();
            // When update 1148 is already applied on this connection, the method returns without
            // running anything.
            if (databaseManager.IsDBUpdateApplied(dbUpdateId, connection))
                return;
            connection.CreateQuery(DBUpdatesUtils.GetRunQuery(DBUpdateId)).Execute();
        }
    }
}
