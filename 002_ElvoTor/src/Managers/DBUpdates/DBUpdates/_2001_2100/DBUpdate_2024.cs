/*
 * Database update 2024: runs the stored-procedure script that DBUpdatesUtils.GetRunStoredProcedure
 * returns for this class's DBUpdateId on the connection it is given.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2024, "Create the stored procedure [controllerTaskReceivedNotifications].[GetControllerTaskReceivedNotificationsBySystem]")]
    public class DBUpdate_2024 : DBUpdateBase
    {
        public DBUpdate_2024() : base() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // There is no catch here, so any exception thrown by the script reaches the caller.
            connection.CreateQuery(DBUpdatesUtils.GetRunStoredProcedure(DBUpdateId)).Execute();
        }
    }
}
