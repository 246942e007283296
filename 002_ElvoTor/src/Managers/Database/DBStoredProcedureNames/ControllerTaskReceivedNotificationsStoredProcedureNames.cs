/*
 * Gives the names of the stored procedures for controller task received notifications: read and
 * delete for a system, and create a single notification. Each name is the base's Schema value with
 * the procedure name appended directly, with nothing in between.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Stored procedure names of the schema [controllerTaskReceivedNotifications]
    /// </summary>
    public class ControllerTaskReceivedNotificationsStoredProcedureNames : StoredProcedureNamesBase
    {
        public ControllerTaskReceivedNotificationsStoredProcedureNames(string schema) : base(schema) { }

        public string GetControllerTaskReceivedNotificationsBySystem => Schema + "GetControllerTaskReceivedNotificationsBySystem";
        public string CreateControllerTaskReceivedNotification => Schema + "CreateControllerTaskReceivedNotification";
        public string DeleteControllerTaskReceivedNotificationsBySystem => Schema + "DeleteControllerTaskReceivedNotificationsBySystem";
    }
}
