/*
 * Database update 2027 adds a UseCustomIP field to controllers by running the query script that
 * DBUpdatesUtils.GetRunQuery supplies for its DBUpdateId.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2027, "Add new field UseCustomIP to the Controller")]
    public class DBUpdate_2027 : DBUpdateBase
    {
        public DBUpdate_2027() : base() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script runs as a single statement, and errors reach the caller as exceptions.
            connection.CreateQuery(DBUpdatesUtils.GetRunQuery(DBUpdateId)).Execute();
        }
    }
}
