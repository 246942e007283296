/*
 * Database update 2034 redefines the remote-PD update procedure for Status by running the
 * stored-procedure script fetched for its DBUpdateId.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2034, "Change Stored Procedure [remotePDs].[UpdateRemotePD] to support Status field")]
    public class DBUpdate_2034 : DBUpdateBase
    {
        public DBUpdate_2034() : base() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script runs once on the given connection, and errors propagate to the caller.
            connection.CreateQuery(DBUpdatesUtils.GetRunStoredProcedure(DBUpdateId)).Execute();
        }
    }
}
