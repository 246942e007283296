/*
 * Database update 2033 adds a Status field to remote PDs by running query scripts 1 and 2 for its
 * DBUpdateId, in that order, on one connection.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2033, "Add Status in remotePDs table")]
    public class DBUpdate_2033 : DBUpdateBase
    {
        public DBUpdate_2033() : base() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // Script 2 only runs after script 1 has finished without throwing.
            connection.CreateQuery(DBUpdatesUtils.GetRunQuery(DBUpdateId, 1)).Execute();
            connection.CreateQuery(DBUpdatesUtils.GetRunQuery(DBUpdateId, 2)).Execute();
        }
    }
}
