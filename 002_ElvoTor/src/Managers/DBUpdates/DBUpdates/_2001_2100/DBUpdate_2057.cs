/*
 * Database update 2057 redefines the job create and update procedures for linked jobs by running
 * stored-procedure scripts 1 and 2 for its DBUpdateId.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2057, "Change Stored Procedure [jobs].[CreateJob] and [jobs].[UpdateJob] to support linked jobs")]
    public class DBUpdate_2057 : DBUpdateBase
    {
        public DBUpdate_2057() : base() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // Script 1 runs before script 2; if script 1 throws, script 2 is not reached.
            connection.CreateQuery(DBUpdatesUtils.GetRunStoredProcedure(DBUpdateId, 1)).Execute();
            connection.CreateQuery(DBUpdatesUtils.GetRunStoredProcedure(DBUpdateId, 2)).Execute();
        }
    }
}
