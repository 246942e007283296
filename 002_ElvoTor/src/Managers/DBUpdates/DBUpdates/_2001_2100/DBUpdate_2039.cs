/*
 * Database update 2039 adds two server-thumbprint fields to the configuration table by running the
 * query script that GetRunQuery supplies for its DBUpdateId.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2039, "Add GenericServerThumbprint and SystemServerThumbprint in configuration table")]
    public class DBUpdate_2039 : DBUpdateBase
    {
        public DBUpdate_2039() : base() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script runs as one statement on the given connection.
            connection.CreateQuery(DBUpdatesUtils.GetRunQuery(DBUpdateId)).Execute();
        }
    }
}
