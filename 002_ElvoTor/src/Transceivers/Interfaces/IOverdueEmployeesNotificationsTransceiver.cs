/*
 * Declares storage of overdue-employee notifications per system; they can be marked as seen, and
 * they can be deleted one at a time or per system.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Interfaces
{
    /// <summary>
    /// Notifications of employees whose keys are overdue.
    /// </summary>
    public interface IOverdueEmployeesNotificationsTransceiver
    {
        OverdueEmployeeNotification CreateOverdueEmployeeNotification(OverdueEmployeeNotification notification);
        ObservableCollection<OverdueEmployeeNotification> GetOverdueEmployeesNotifications(int idSystem);
        /// <summary>
        /// Acts on all notifications of the system at once; no call marks a single notification as
        /// seen.
        /// </summary>
        void SetOverdueEmployeeNotificationsAsSeen(int idSystem);
        void DeleteOverdueEmployeeNotification(OverdueEmployeeNotification notification);
        void DeleteOverdueEmployeeNotificationsBySystem(int idSystem);
    }
}
