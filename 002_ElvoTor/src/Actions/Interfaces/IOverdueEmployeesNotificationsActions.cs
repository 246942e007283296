/*
 * Actions that raise or clear overdue-employee notices; in the implementation shown, each bool
 * method returns true only when it created or removed a notice.
 */
namespace ElvoTor.Actions.Interfaces
{
    using ElvoTor.DataModel;

    /// <summary>
    /// Definition of the overdue employees notifications actions.
    /// </summary>
    public interface IOverdueEmployeesNotificationsActions
    {
        void CheckForOverdueEmployees();

        bool CheckForEmployeeCreated(Person employee);

        bool CheckForEmployeeDeleted(Person employee);

        bool CheckForEmployeeDeactivated(Person employee);

        bool CheckForEmployeeActivated(Person employee);
    }
}
