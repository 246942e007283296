using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Notifications
{
    /// <summary>
    /// Sent when a controller task notification has been deleted.
    /// </summary>
    public class ControllerTaskCompletedNotificationDeletedMessage : MessageBase
    {
    }
}
