/*
 * Database update 2029 redefines the controller-update procedure for UseCustomIP by running the
 * stored-procedure script fetched for its DBUpdateId.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2029, "Change Stored Procedure [controllers].[UpdateController] to support UseCustomIP field")]
    public class DBUpdate_2029 : DBUpdateBase
    {
        public DBUpdate_2029() : base() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script is fetched and executed in one step, and errors propagate to the caller.
            connection.CreateQuery(DBUpdatesUtils.GetRunStoredProcedure(DBUpdateId)).Execute();
        }
    }
}
