/*
 * Database update 2038 redefines the user-configuration update procedure for RemoteListShowAll by
 * running the stored-procedure script fetched for its DBUpdateId.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2038, "Change Stored Procedure [userConfiguration].[UpdateUserConfiguration] to support RemoteListShowAll field")]
    public class DBUpdate_2038 : DBUpdateBase
    {
        public DBUpdate_2038() : base() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script runs once with no prior check, and exceptions reach the caller.
            connection.CreateQuery(DBUpdatesUtils.GetRunStoredProcedure(DBUpdateId)).Execute();
        }
    }
}
