using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Notifications
{
    /// <summary>
    /// Sent when the overdue employee notifications have been seen.
    /// </summary>
    public class OverdueEmployeeNotificationsSetAsSeenMessage : MessageBase
    {
    }
}
