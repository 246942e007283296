using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Notifications
{
    /// <summary>
    /// Sent when a revalidated key notification has been deleted.
    /// </summary>
    public class RevalidatedKeyNotificationDeletedMessage : MessageBase
    {
    }
}
