/*
 * Gives the qualified names of the overdue employee notification procedures. Each property joins
 * the inherited Schema prefix and the procedure name on every read. No separator is added, so the
 * trailing dot must come with the prefix.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Stored procedure names of the schema [overdueEmployeesNotifications]
    /// </summary>
    public class OverdueEmployeesNotificationsStoredProcedureNames : StoredProcedureNamesBase
    {
        public OverdueEmployeesNotificationsStoredProcedureNames(string schema) : base(schema) { }

        public string GetOverdueEmployeesNotificationsBySystem => Schema + "GetOverdueEmployeesNotificationsBySystem";
        public string CreateOverdueEmployeeNotification => Schema + "CreateOverdueEmployeeNotification";
        /// <summary>
        /// With Schema "[overdueEmployeesNotifications]." this yields
        /// "[overdueEmployeesNotifications].SetOverdueEmployeeNotificationsAsSeen".
        /// </summary>
        public string SetOverdueEmployeeNotificationsAsSeen => Schema + "SetOverdueEmployeeNotificationsAsSeen";
        public string DeleteOverdueEmployeeNotification => Schema + "DeleteOverdueEmployeeNotification";
        public string DeleteOverdueEmployeeNotificationsBySystem => Schema + "DeleteOverdueEmployeeNotificationsBySystem";
    }
}
