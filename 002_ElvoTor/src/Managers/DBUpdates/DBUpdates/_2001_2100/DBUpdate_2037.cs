/*
 * Database update 2037 redefines the user-configuration creation procedure for RemoteListShowAll
 * by running the stored-procedure script fetched for its DBUpdateId.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2037, "Change Stored Procedure [userConfiguration].[CreateUserConfiguration] to support RemoteListShowAll field")]
    public class DBUpdate_2037 : DBUpdateBase
    {
        public DBUpdate_2037() : base() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script runs once with no prior check, and exceptions reach the caller.
            connection.CreateQuery(DBUpdatesUtils.GetRunStoredProcedure(DBUpdateId)).Execute();
        }
    }
}
