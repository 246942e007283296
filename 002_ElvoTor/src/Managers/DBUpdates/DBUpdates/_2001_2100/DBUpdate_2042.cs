/*
 * Database update 2042 redefines the system-key creation procedure by running the stored-procedure
 * script fetched for its DBUpdateId.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2042, "Change Stored Procedure [aesSystemKeys].[CreateSystemKey] to support V2 Wall PDs")]
    public class DBUpdate_2042 : DBUpdateBase
    {
        public DBUpdate_2042() : base() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script runs once on the given connection, and errors propagate to the caller.
            connection.CreateQuery(DBUpdatesUtils.GetRunStoredProcedure(DBUpdateId)).Execute();
        }
    }
}
