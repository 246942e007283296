/*
 * Database update 2030 adds a LastRemoteUpdate field to electronic keys by running the query
 * script that GetRunQuery supplies for its DBUpdateId.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2030, "Add new field LastRemoteUpdate to the ElectronicKeys")]
    public class DBUpdate_2030 : DBUpdateBase
    {
        public DBUpdate_2030() : base() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script runs once on the given connection, and nothing is returned to the caller.
            connection.CreateQuery(DBUpdatesUtils.GetRunQuery(DBUpdateId)).Execute();
        }
    }
}
