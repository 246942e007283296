/*
 * Database update 2025 adds job data to the received-notifications table by running two query
 * scripts for its DBUpdateId, numbered 1 and 2, on one connection.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2025, "Add Job information to controllerTaskReceivedNotifications table")]
    public class DBUpdate_2025 : DBUpdateBase
    {
        public DBUpdate_2025() : base() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // Script 1 runs before script 2; if script 1 throws, script 2 is never reached.
            connection.CreateQuery(DBUpdatesUtils.GetRunQuery(DBUpdateId, 1)).Execute();
            connection.CreateQuery(DBUpdatesUtils.GetRunQuery(DBUpdateId, 2)).Execute();
        }
    }
}
