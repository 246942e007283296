/*
 * Declares the checks of overdue visitors: one over all visitors, and one bool check for each
 * visitor change (deactivated, activated, deleted, created).
 */
namespace ElvoTor.Actions.Interfaces
{
    using ElvoTor.DataModel;

    /// <summary>
    /// Definition of the Overdue visitors notifications actions.
    /// </summary>
    public interface IOverdueVisitorsNotificationsActions
    {
        void CheckForOverdueVisitors();

        bool CheckForVisitorDeactivated(Person visitor);

        bool CheckForVisitorActivated(Person visitor);

        bool CheckForVisitorDeleted(Person visitor);

        bool CheckForVisitorCreated(Person visitor);
    }
}
