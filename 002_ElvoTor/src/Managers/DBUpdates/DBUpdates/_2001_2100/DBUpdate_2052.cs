/*
 * Database update 2052 removes the two thumbprint fields from configuration by running the query
 * script that GetRunQuery supplies for its DBUpdateId.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2052, "Remove fields ServerGenericCertificateThumbprint and ServerCertificateThumbprint from the Configuration table")]
    public class DBUpdate_2052 : DBUpdateBase
    {
        public DBUpdate_2052() : base() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script runs once with no check of prior state, and errors propagate to the
            // caller.
            connection.CreateQuery(DBUpdatesUtils.GetRunQuery(DBUpdateId)).Execute();
        }
    }
}
