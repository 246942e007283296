/*
 * Gives the qualified names of the overdue key notification procedures by putting the inherited
 * Schema in front of each name. Nothing is cached; the string is rebuilt each time a property is
 * read.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Stored procedure names of the schema [overdueKeysNotifications]
    /// </summary>
    public class OverdueKeysNotificationsStoredProcedureNames : StoredProcedureNamesBase
    {
        public OverdueKeysNotificationsStoredProcedureNames(string schema) : base(schema) { }

        public string GetOverdueKeysNotificationsBySystem => Schema + "GetOverdueKeysNotificationsBySystem";
        public string CreateOverdueKeyNotification => Schema + "CreateOverdueKeyNotification";
        public string SetOverdueKeyNotificationsAsSeen => Schema + "SetOverdueKeyNotificationsAsSeen";
        public string DeleteOverdueKeyNotification => Schema + "DeleteOverdueKeyNotification";
        /// <summary>
        /// This schema has three different delete names that differ only in the text after the
        /// prefix. A slip in one string points the call at another procedure, or at none.
        /// </summary>
        public string DeleteOverdueKeyNotifications => Schema + "DeleteOverdueKeyNotifications";
        public string DeleteOverdueKeysNotificationsBySystem => Schema + "DeleteOverdueKeysNotificationsBySystem";
    }
}
