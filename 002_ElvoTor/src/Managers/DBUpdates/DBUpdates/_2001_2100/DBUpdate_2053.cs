/*
 * Database update 2053 redefines the configuration create and update procedures without the
 * thumbprints by running stored-procedure scripts 1 and 2 for its DBUpdateId.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2053, "Change Stored Procedure [configuration].[CreateConfiguration] and [configuration].[UpdateConfiguration] to remove certificate thumbprints")]
    public class DBUpdate_2053 : DBUpdateBase
    {
        public DBUpdate_2053() : base() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // Script 1 runs before script 2; if script 1 throws, script 2 is skipped and the
            // exception reaches the caller.
            connection.CreateQuery(DBUpdatesUtils.GetRunStoredProcedure(DBUpdateId, 1)).Execute();
            connection.CreateQuery(DBUpdatesUtils.GetRunStoredProcedure(DBUpdateId, 2)).Execute();
        }
    }
}
