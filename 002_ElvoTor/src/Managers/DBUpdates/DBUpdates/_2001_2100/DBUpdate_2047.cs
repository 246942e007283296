/*
 * Database update 2047 redefines the electronic-key update procedure for ScheduleMaxSize by
 * running the stored-procedure script fetched for its DBUpdateId.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2047, "Change Stored Procedure [electronicKeys].[UpdateElectronicKey] to handle ScheduleMaxSize field")]
    public class DBUpdate_2047 : DBUpdateBase
    {
        public DBUpdate_2047() : base() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script runs once with no prior check, and exceptions reach the caller.
            connection.CreateQuery(DBUpdatesUtils.GetRunStoredProcedure(DBUpdateId)).Execute();
        }
    }
}
