/*
 * Database update 2054 adds a JobKey field to jobs by running the query script that GetRunQuery
 * supplies for its DBUpdateId.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2054, "Add JobKey to Jobs table")]
    public class DBUpdate_2054 : DBUpdateBase
    {
        public DBUpdate_2054() : base() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script runs as one statement on the given connection.
            connection.CreateQuery(DBUpdatesUtils.GetRunQuery(DBUpdateId)).Execute();
        }
    }
}
