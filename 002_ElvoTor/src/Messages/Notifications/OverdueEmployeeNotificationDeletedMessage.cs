using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Notifications
{
    /// <summary>
    /// Sent when an overdue employee notification has been deleted.
    /// </summary>
    public class OverdueEmployeeNotificationDeletedMessage : MessageBase
    {
    }
}
