/*
 * Database update 2049 adds two server-thumbprint fields to controllers by running the query
 * script that GetRunQuery supplies for its DBUpdateId.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2049, "Add GenericServerThumbprint and SystemServerThumbprint in controller table")]
    public class DBUpdate_2049 : DBUpdateBase
    {
        public DBUpdate_2049() : base() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script runs as one statement on the given connection.
            connection.CreateQuery(DBUpdatesUtils.GetRunQuery(DBUpdateId)).Execute();
        }
    }
}
