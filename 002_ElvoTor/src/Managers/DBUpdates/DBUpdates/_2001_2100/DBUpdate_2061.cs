/*
 * Database update 2061 adds Revalidable and EndRevalidation fields to electronic keys by running
 * the query script that GetRunQuery supplies for its DBUpdateId.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2061, "Add new fields Revalidable and EndRevalidation to ElectronicKeys")]
    public class DBUpdate_2061 : DBUpdateBase
    {
        public DBUpdate_2061() : base() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script runs as one statement on the given connection.
            connection.CreateQuery(DBUpdatesUtils.GetRunQuery(DBUpdateId)).Execute();
        }
    }
}
