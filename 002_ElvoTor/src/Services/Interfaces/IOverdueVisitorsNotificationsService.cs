using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    /// <summary>
    /// Notifications about visitors whose visit is overdue.
    /// </summary>
    public interface IOverdueVisitorsNotificationsService
    {
        bool DataLoaded { get; set; }
        ObservableCollection<OverdueVisitorNotification> GetOverdueVisitorsNotifications(int idSystem);
        int CountNotifications(int idSystem);
        /// <summary>
        /// Only the notifications not yet seen.
        /// </summary>
        int CountNewNotifications(int idSystem);
        void CreateOverdueVisitorNotification(OverdueVisitorNotification notification);
        void DeleteOverdueVisitorNotification(OverdueVisitorNotification notification);
        OverdueVisitorNotification GetOverdueVisitorNotificationByIDVisitor(int idSystem, int idVisitor);
    }
}
