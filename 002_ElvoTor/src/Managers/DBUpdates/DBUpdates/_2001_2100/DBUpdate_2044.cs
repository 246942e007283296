/*
 * Database update 2044 redefines the remote-PD creation procedure by running the stored-procedure
 * script fetched for its DBUpdateId.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2044, "Change Stored Procedure [remotePDs].[CreateRemotePD] to support V2 Wall PDs")]
    public class DBUpdate_2044 : DBUpdateBase
    {
        public DBUpdate_2044() : base() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script runs once on the given connection, and errors propagate to the caller.
            connection.CreateQuery(DBUpdatesUtils.GetRunStoredProcedure(DBUpdateId)).Execute();
        }
    }
}
