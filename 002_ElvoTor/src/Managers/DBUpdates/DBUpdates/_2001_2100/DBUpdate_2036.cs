/*
 * Database update 2036 adds a RemoteListShowAll field to user configuration by running the query
 * script that GetRunQuery supplies for its DBUpdateId.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2036, "Add RemoteListShowAll in userConfiguration table")]
    public class DBUpdate_2036 : DBUpdateBase
    {
        public DBUpdate_2036() : base() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script is executed as a single statement.
            connection.CreateQuery(DBUpdatesUtils.GetRunQuery(DBUpdateId)).Execute();
        }
    }
}
