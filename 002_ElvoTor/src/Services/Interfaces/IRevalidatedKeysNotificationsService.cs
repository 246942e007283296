using ElvoTor.DataModel;

namespace ElvoTor.Services.Interfaces
{
    /// <summary>
    /// Notifications about keys revalidated by a controller.
    /// </summary>
    public interface IRevalidatedKeysNotificationsService
    {
        int CountNotifications(int idSystem);
        void CreateRevalidatedKeyNotification(RevalidatedKeyNotification notification);
    }
}
