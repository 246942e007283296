/*
 * Gives the qualified names of the overdue visitor notification procedures. Each one is the
 * inherited Schema prefix followed directly by the procedure name, rebuilt on every property read.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Stored procedure names of the schema [overdueVisitorsNotifications]
    /// </summary>
    public class OverdueVisitorsNotificationsStoredProcedureNames : StoredProcedureNamesBase
    {
        public OverdueVisitorsNotificationsStoredProcedureNames(string schema) : base(schema) { }

        public string GetOverdueVisitorsNotificationsBySystem => Schema + "GetOverdueVisitorsNotificationsBySystem";
        public string CreateOverdueVisitorNotification => Schema + "CreateOverdueVisitorNotification";
        /// <summary>
        /// With Schema "[overdueVisitorsNotifications]." this reads
        /// "[overdueVisitorsNotifications].SetOverdueVisitorNotificationsAsSeen". Note the singular
        /// "Visitor" inside the name, against the plural in the schema.
        /// </summary>
        public string SetOverdueVisitorNotificationsAsSeen => Schema + "SetOverdueVisitorNotificationsAsSeen";
        public string DeleteOverdueVisitorNotification => Schema + "DeleteOverdueVisitorNotification";
        public string DeleteOverdueVisitorNotificationsBySystem => Schema + "DeleteOverdueVisitorNotificationsBySystem";
    }
}
