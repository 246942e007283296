using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    /// <summary>
    /// Notifications about employees whose keys are overdue.
    /// </summary>
    public interface IOverdueEmployeesNotificationsService
    {
        bool DataLoaded { get; set; }
        ObservableCollection<OverdueEmployeeNotification> GetOverdueEmployeesNotifications(int idSystem);
        int CountNotifications(int idSystem);
        /// <summary>
        /// Only the notifications not yet seen.
        /// </summary>
        int CountNewNotifications(int idSystem);
        void CreateOverdueEmployeeNotification(OverdueEmployeeNotification notification);
        void DeleteOverdueEmployeeNotification(OverdueEmployeeNotification notification);
        OverdueEmployeeNotification GetOverdueEmployeeNotificationByIDEmployee(int idSystem, int idEmployee);
    }
}
