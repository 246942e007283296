/*
 * Database update 2062 redefines the electronic-key creation procedure for the revalidation fields
 * by running the stored-procedure script fetched for its DBUpdateId.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2062, "Change Stored Procedure [electronicKeys].[CreateElectronicKey] to handle Revalidable and EndRevalidation")]
    public class DBUpdate_2062 : DBUpdateBase
    {
        public DBUpdate_2062() : base() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script runs once with no prior check, and exceptions reach the caller.
            connection.CreateQuery(DBUpdatesUtils.GetRunStoredProcedure(DBUpdateId)).Execute();
        }
    }
}
