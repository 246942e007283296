using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Notifications
{
    /// <summary>
    /// Sent when an overdue visitor notification has been deleted.
    /// </summary>
    public class OverdueVisitorNotificationDeletedMessage : MessageBase
    {
    }
}
