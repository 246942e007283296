/*
 * Database update 2056 adds a LinkedJobs field to jobs by running the query script that
 * GetRunQuery supplies for its DBUpdateId.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2056, "Add LinkedJobs to Jobs table")]
    public class DBUpdate_2056 : DBUpdateBase
    {
        public DBUpdate_2056() : base() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script runs as one statement on the given connection.
            connection.CreateQuery(DBUpdatesUtils.GetRunQuery(DBUpdateId)).Execute();
        }
    }
}
