/*
 * Keeps each language key as a string constant whose value is its own name. Because the members
 * are const, their values are compiled into every assembly that uses them, so changing a value
 * requires those assemblies to be rebuilt.
 */
namespace ElvoTor.Types.Language
{
    /// <summary>
    /// Language keys of the notification texts.
    /// </summary>
    public static class LanguageDataTypes
    {
        public const string LABEL_QUICK_LINK_NOTIFICATIONS = "LABEL_QUICK_LINK_NOTIFICATIONS";
        public const string NOTIFICATION_CONTROLLER_REMOTE_JOB_RECEIVED = "NOTIFICATION_CONTROLLER_REMOTE_JOB_RECEIVED";
        public const string NOTIFICATION_LABEL_BACKUP_REMINDER = "NOTIFICATION_LABEL_BACKUP_REMINDER";
        public const string NOTIFICATION_LABEL_REVALIDATED_KEYS_RECEIVED = "NOTIFICATION_LABEL_REVALIDATED_KEYS_RECEIVED";
        public const string OVERDUE_EMPLOYEES_LABEL = "OVERDUE_EMPLOYEES_LABEL";
        public const string OVERDUE_KEYS_LABEL = "OVERDUE_KEYS_LABEL";
        public const string OVERDUE_VISITORS_LABEL = "OVERDUE_VISITORS_LABEL";
    }
}
