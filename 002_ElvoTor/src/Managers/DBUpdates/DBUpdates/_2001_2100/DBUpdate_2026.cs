/*
 * Database update 2026 redefines the notification-creation stored procedure by running the single
 * stored-procedure script fetched for this class's DBUpdateId.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2026, "Change Stored Procedure [controllerTaskReceivedNotifications].[CreateControllerTaskReceivedNotification] to support new fields")]
    public class DBUpdate_2026 : DBUpdateBase
    {
        public DBUpdate_2026() : base() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // This call passes no script index, so only one script is fetched and run, unlike the
            // two-script updates.
            connection.CreateQuery(DBUpdatesUtils.GetRunStoredProcedure(DBUpdateId)).Execute();
        }
    }
}
