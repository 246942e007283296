using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Notifications
{
    /// <summary>
    /// Sent when new overdue employee notifications are there.
    /// </summary>
    public class OverdueEmployeesNewNotificationsMessage : MessageBase
    {
    }
}
