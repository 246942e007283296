/*
 * Database update 2032 redefines the electronic-key update procedure for LastRemoteUpdate by
 * running the stored-procedure script fetched for its DBUpdateId.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2032, "Change Stored Procedure [electronicKeys].[UpdateElectronicKey] to support LastRemoteUpdate field")]
    public class DBUpdate_2032 : DBUpdateBase
    {
        public DBUpdate_2032() : base() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script runs in one call on the supplied connection, and exceptions reach the
            // caller.
            connection.CreateQuery(DBUpdatesUtils.GetRunStoredProcedure(DBUpdateId)).Execute();
        }
    }
}
