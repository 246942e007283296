using System.Collections.ObjectModel;

namespace ElvoTor.DataModel.Notifications
{
    /// <summary>
    /// Summary of the pending notifications: a header with the total and one line per category.
    /// </summary>
    public class NotificationsSummary
    {
        public NotificationsSummary()
        {
            HeaderNotificationSummaryItem = new NotificationSummaryItem();
            NotificationSummaryItems = new ObservableCollection<NotificationSummaryItem>();
        }

        public NotificationSummaryItem HeaderNotificationSummaryItem { get; }

        public ObservableCollection<NotificationSummaryItem> NotificationSummaryItems { get; }
    }
}
