/*
 * Database update 2051 moves the certificate thumbprints from configuration to controllers by
 * running the query script that GetRunQuery supplies for its DBUpdateId.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2051, "Move certificate thumbprints from configuratio table to controllers table")]
    public class DBUpdate_2051 : DBUpdateBase
    {
        public DBUpdate_2051() : base() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // The data move is a single script executed on the given connection.
            connection.CreateQuery(DBUpdatesUtils.GetRunQuery(DBUpdateId)).Execute();
        }
    }
}
