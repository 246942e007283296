using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Notifications
{
    /// <summary>
    /// Sent when an overdue key notification has been deleted.
    /// </summary>
    public class OverdueKeyNotificationDeletedMessage : MessageBase
    {
    }
}
