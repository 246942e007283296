/*
 * Holds single English words and short phrases that the services put together into technical log
 * entries. The verbs Create, Delete, Get, Resets and Set start with a capital and the other words
 * do not, so each word's case in an entry is fixed here.
 */
namespace ElvoTor.Resources
{
    /// <summary>
    /// Words of the services' technical log entries.
    /// </summary>
    public static class Loc
    {
        public const string Adapters = "adapters";
        public const string All = "all";
        public const string As = "as";
        public const string By = "by";
        public const string Count = "count";
        public const string Create = "Create";
        public const string Delete = "Delete";
        public const string Found = "found";
        public const string Get = "Get";
        public const string HandIn = "hand-in";
        public const string New = "new";
        public const string Not = "not";
        public const string Notificationss = "notifications";
        public const string OverdueKeyNotification = "overdue key notification";
        public const string OverdueKeyNotifications = "overdue key notifications";
        /// <summary>
        /// Holds the same text as OverdueKeyNotifications, so either constant puts the same words
        /// into an entry.
        /// </summary>
        public const string OverdueKeyNotificationss = "overdue key notifications";
        public const string Resets = "Resets";
        public const string Seen = "seen";
        public const string Service = "service";
        public const string Set = "Set";
        public const string System = "system";
    }
}
