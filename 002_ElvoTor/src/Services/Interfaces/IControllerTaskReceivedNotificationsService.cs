namespace ElvoTor.Services.Interfaces
{
    using System.Collections.Concurrent;
    using System.Collections.ObjectModel;
    using ElvoTor.DataModel;
    using ElvoTor.Services.Base;

    /// <summary>
    /// IControllerTaskReceivedNotificationsService
    /// </summary>
    public interface IControllerTaskReceivedNotificationsService
    {
        /// <summary>
        /// Gets a value indicating whether DataLoaded
        /// </summary>
        bool DataLoaded { get; }

        /// <summary>
        /// CountNotifications
        /// </summary>
        /// <param name="idSystem">The idSystem<see cref="int"/></param>
        /// <returns>The <see cref="int"/></returns>
        int CountNotifications(int idSystem);
        /// <summary>
        /// New notifications are counted apart from the total, which lets the UI flag ones that
        /// have not been seen.
        /// </summary>
        int CountNewNotifications(int idSystem);

        /// <summary>
        /// GetControllerTaskReceivedNotifications
        /// </summary>
        /// <param name="idSystem">The idSystem<see cref="int"/></param>
        /// <returns>The <see cref="ObservableCollection{ControllerTaskReceivedNotification}"/></returns>
        ObservableCollection<ControllerTaskReceivedNotification> GetControllerTaskReceivedNotifications(int idSystem);

        /// <summary>
        /// CreateControllerTaskReceivedNotification
        /// </summary>
        /// <param name="notification">The notification<see cref="ControllerTaskReceivedNotification"/></param>
        void CreateControllerTaskReceivedNotification(ControllerTaskReceivedNotification notification);

        /// <summary>
        /// DeleteControllerTaskReceivedNotifications
        /// </summary>
        /// <param name="idSystem">The idSystem<see cref="int"/></param>
        void DeleteControllerTaskReceivedNotifications(int idSystem);

        /// <summary>
        /// Reset
        /// </summary>
        /// <param name="idSystem">The idSystem<see cref="int"/></param>
        void Reset(int idSystem);
    }
}
