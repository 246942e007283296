using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Notifications
{
    /// <summary>
    /// Sent when new overdue visitor notifications are there.
    /// </summary>
    public class OverdueVisitorsNewNotificationsMessage : MessageBase
    {
    }
}
