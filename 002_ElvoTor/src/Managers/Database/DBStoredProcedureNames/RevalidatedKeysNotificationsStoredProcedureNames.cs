/*
 * Gives the qualified names of the revalidated key notification procedures. There are only three:
 * a read per system, a create, and a delete per system. Each is formed as the inherited Schema
 * followed by the name.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Stored procedure names of the schema [revalidatedKeysNotifications]
    /// </summary>
    public class RevalidatedKeysNotificationsStoredProcedureNames : StoredProcedureNamesBase
    {
        public RevalidatedKeysNotificationsStoredProcedureNames(string schema) : base(schema) { }

        public string GetRevalidatedKeysNotificationsBySystem => Schema + "GetRevalidatedKeysNotificationsBySystem";
        /// <summary>
        /// With Schema "[revalidatedKeysNotifications]." this gives
        /// "[revalidatedKeysNotifications].CreateRevalidatedKeyNotification".
        /// </summary>
        public string CreateRevalidatedKeyNotification => Schema + "CreateRevalidatedKeyNotification";
        public string DeleteRevalidatedKeysNotificationsBySystem => Schema + "DeleteRevalidatedKeysNotificationsBySystem";
    }
}
