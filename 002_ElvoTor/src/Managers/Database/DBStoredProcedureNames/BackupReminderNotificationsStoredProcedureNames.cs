/*
 * Gives the names of the stored procedures for backup reminder notifications. Each property builds
 * its name on every read by putting the base class's Schema value directly in front of the
 * procedure name. The set covers reading all notifications or one system's, creating and updating
 * one, marking notifications as seen, and deleting one, all, or those of a system.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Stored procedure names of the schema [backupReminderNotifications]
    /// </summary>
    public class BackupReminderNotificationsStoredProcedureNames : StoredProcedureNamesBase
    {
        public BackupReminderNotificationsStoredProcedureNames(string schema) : base(schema) { }

        public string GetBackupReminderNotifications => Schema + "GetBackupReminderNotifications";
        public string GetBackupReminderNotificationsBySystem => Schema + "GetBackupReminderNotificationsBySystem";
        public string CreateBackupReminderNotification => Schema + "CreateBackupReminderNotification";
        public string UpdateBackupReminderNotification => Schema + "UpdateBackupReminderNotification";
        /// <summary>
        /// The only name here that changes the seen state rather than the notification's content.
        /// </summary>
        public string SetBackupReminderNotificationsAsSeen => Schema + "SetBackupReminderNotificationsAsSeen";
        public string DeleteBackupReminderNotification => Schema + "DeleteBackupReminderNotification";
        public string DeleteBackupReminderNotifications => Schema + "DeleteBackupReminderNotifications";
        public string DeleteBackupReminderNotificationsBySystem => Schema + "DeleteBackupReminderNotificationsBySystem";
    }
}
