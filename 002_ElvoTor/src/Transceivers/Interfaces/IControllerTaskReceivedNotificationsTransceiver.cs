/*
 * Declares create, list and per-system delete of controller task-received notifications; there is
 * no update and no single delete.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Interfaces
{
    /// <summary>
    /// Notifications of tasks a controller received.
    /// </summary>
    public interface IControllerTaskReceivedNotificationsTransceiver
    {
        /// <summary>
        /// Returns an object of the type it takes, so callers can keep using the returned
        /// notification.
        /// </summary>
        ControllerTaskReceivedNotification CreateControllerTaskReceivedNotification(ControllerTaskReceivedNotification notification);
        ObservableCollection<ControllerTaskReceivedNotification> GetControllerTaskReceivedNotificationsBySystem(int idSystem);
        void DeleteControllerTaskReceivedNotificationsBySystem(int idSystem);
    }
}
