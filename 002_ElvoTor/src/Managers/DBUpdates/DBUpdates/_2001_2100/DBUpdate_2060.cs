/*
 * Database update 2060 redefines the cylinder update procedure, but runs its stored-procedure
 * script only if the database manager reports update 1154 as not applied.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2060, "Alter Stored Procedure [cylinders].[UpdateCylinder] to update CLIQFCode ")]
    public class DBUpdate_2060 : DBUpdateBase
    {
        public DBUpdate_2060() : base() { }

        public override void Execute(IDatabaseConnection connection)
        {
            int dbUpdateId = 1154;
            // IDatabaseManager is resolved through ServiceLocator at run time, so it must be
            // registered before this update executes.
            IDatabaseManager databaseManager = ServiceLocator.Current.GetService<IDatabaseManager>();
            // When update 1154 is already applied on this connection, the method returns early and
            // the procedure is left as it is.
            if (databaseManager.IsDBUpdateApplied(dbUpdateId, connection))
                return;
            connection.CreateQuery(DBUpdatesUtils.GetRunStoredProcedure(DBUpdateId)).Execute();
        }
    }
}
