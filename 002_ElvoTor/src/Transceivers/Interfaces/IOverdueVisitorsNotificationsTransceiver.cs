/*
 * Declares storage of overdue-visitor notifications per system, with the same shape as
 * IOverdueEmployeesNotificationsTransceiver.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Interfaces
{
    /// <summary>
    /// Notifications of visitors whose keys are overdue.
    /// </summary>
    public interface IOverdueVisitorsNotificationsTransceiver
    {
        OverdueVisitorNotification CreateOverdueVisitorNotification(OverdueVisitorNotification notification);
        /// <summary>
        /// Despite lacking the BySystem ending, this takes only a system ID and lists the
        /// notifications of that one system.
        /// </summary>
        ObservableCollection<OverdueVisitorNotification> GetOverdueVisitorsNotifications(int idSystem);
        void SetOverdueVisitorNotificationsAsSeen(int idSystem);
        void DeleteOverdueVisitorNotification(OverdueVisitorNotification notification);
        void DeleteOverdueVisitorNotificationsBySystem(int idSystem);
    }
}
