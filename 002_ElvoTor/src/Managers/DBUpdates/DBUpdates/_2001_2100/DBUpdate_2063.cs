/*
 * Database update 2063 redefines the electronic-key update procedure for the revalidation fields
 * by running the stored-procedure script fetched for its DBUpdateId.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2063, "Change Stored Procedure [electronicKeys].[UpdateElectronicKey] to handle Revalidable and EndRevalidation fields")]
    public class DBUpdate_2063 : DBUpdateBase
    {
        public DBUpdate_2063() : base() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script runs once with no prior check, and exceptions reach the caller.
            connection.CreateQuery(DBUpdatesUtils.GetRunStoredProcedure(DBUpdateId)).Execute();
        }
    }
}
