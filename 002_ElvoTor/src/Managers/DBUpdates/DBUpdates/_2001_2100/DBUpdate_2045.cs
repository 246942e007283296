/*
 * Database update 2045 adds a ScheduleMaxSize field to electronic keys by running the query script
 * that GetRunQuery supplies for its DBUpdateId.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2045, "Add field ScheduleMaxSize to the Electronic Keys table")]
    public class DBUpdate_2045 : DBUpdateBase
    {
        public DBUpdate_2045() : base() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script runs as one statement on the given connection.
            connection.CreateQuery(DBUpdatesUtils.GetRunQuery(DBUpdateId)).Execute();
        }
    }
}
