using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Notifications
{
    /// <summary>
    /// Sent when the overdue visitor notifications have been seen.
    /// </summary>
    public class OverdueVisitorNotificationsSetAsSeenMessage : MessageBase
    {
    }
}
