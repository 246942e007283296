namespace ElvoTor.Actions.Interfaces
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;
    using ElvoTor.DataModel;
    using ElvoTor.RemoteController.DataModel;

    /// <summary>
    /// Definition of the Controller actions.
    /// </summary>
    public interface IControllerActions
    {
        /// <summary>
        /// Shows the card of the controller given before in a ShowCardParameter.
        /// </summary>
        void ShowCard();

        /// <summary>
        /// Reads controller status and copies it onto the current controller record, node alarms
        /// and unread notification counts. Returns null when the network is down or the request
        /// fails, and in that case no controller fields are changed except IsConnected.
        /// </summary>
        Task<ControllerStatus> GetControllerStatusAsync();

        Task<bool> SendLostKeysAsync(List<ElectronicKey> lostElectronicKeys);

        /// <summary>
        /// Pauses the connection-status timer for the whole send, so polling does not run at the
        /// same time. The finally block always resumes it, including after the early return.
        /// </summary>
        Task<bool> SendJobsToControllerAsync(ObservableCollection<Job> summarizedJobs, bool showMessage = true);

        /// <summary>
        /// Returns null when the controller call fails, not an empty list. Otherwise it returns
        /// only the ids that were also found and removed from the local job cache. This method does
        /// not catch exceptions.
        /// </summary>
        Task<List<int>> DeleteJobsFromControllerAsync(List<int> jobIds);

        /// <summary>
        /// Replaces the local job cache with the jobs the controller returns. On an exception the
        /// cache is left untouched and the result may be null, taken from the failed call.
        /// </summary>
        Task<ObservableCollection<ControllerJob>> ReceiveJobsFromController(bool createNotification = false);

        Task GetLastRemoteUpdate();

        /// <summary>
        /// This is async void, so the caller cannot await it. Any exception from the awaited calls
        /// is not caught here and goes to the synchronization context.
        /// </summary>
        void ReceiveRevalidatedKeys();
    }
}
