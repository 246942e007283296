/*
 * Database update 2028 redefines the controller-creation procedure for UseCustomIP by running the
 * stored-procedure script fetched for its DBUpdateId.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2028, "Change Stored Procedure [controllers].[CreateController] to support UseCustomIP field")]
    public class DBUpdate_2028 : DBUpdateBase
    {
        public DBUpdate_2028() : base() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script is fetched and executed in one step, with no check of whether it already
            // ran.
            connection.CreateQuery(DBUpdatesUtils.GetRunStoredProcedure(DBUpdateId)).Execute();
        }
    }
}
