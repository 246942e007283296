using ElvoTor.Types.Notifications;

namespace ElvoTor.DataModel.Notifications
{
    /// <summary>
    /// One line of the notifications summary: a category, how many notifications it holds and its
    /// text.
    /// </summary>
    public class NotificationSummaryItem
    {
        public NotificationSummaryItem()
        {
            NotificationSummaryText = "";
        }

        public NotificationSummaryItem(NotificationSummaryType type, int notificationsQty, string notificationSummaryText)
        {
            Type = type;
            NotificationsQty = notificationsQty;
            NotificationSummaryText = notificationSummaryText;
        }

        public NotificationSummaryType Type { get; set; }

        public int NotificationsQty { get; set; }

        public string NotificationSummaryText { get; set; }
    }
}
