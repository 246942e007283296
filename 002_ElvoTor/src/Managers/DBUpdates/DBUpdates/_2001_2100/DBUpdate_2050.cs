/*
 * Database update 2050 redefines the controller create and update procedures for certificate
 * thumbprints by running stored-procedure scripts 1 and 2 for its DBUpdateId.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2050, "Change Stored Procedure [controllers].[CreateController] and [controllers].[UpdateController] to support certificate thumbprints")]
    public class DBUpdate_2050 : DBUpdateBase
    {
        public DBUpdate_2050() : base() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // Script 1 runs before script 2; if script 1 throws, script 2 never runs and the
            // exception reaches the caller.
            connection.CreateQuery(DBUpdatesUtils.GetRunStoredProcedure(DBUpdateId, 1)).Execute();
            connection.CreateQuery(DBUpdatesUtils.GetRunStoredProcedure(DBUpdateId, 2)).Execute();
        }
    }
}
