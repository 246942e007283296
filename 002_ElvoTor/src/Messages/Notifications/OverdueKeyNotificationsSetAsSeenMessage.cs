using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Notifications
{
    /// <summary>
    /// Sent when the overdue key notifications have been seen.
    /// </summary>
    public class OverdueKeyNotificationsSetAsSeenMessage : MessageBase
    {
    }
}
