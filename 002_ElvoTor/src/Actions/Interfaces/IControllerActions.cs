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
        /// Shows the context menu of the controller in the ShowContextMenuParameter.
        /// </summary>
        void ShowContextMenu();

        /// <summary>
        /// Reads the controller status; an unlocked controller is locked and brought up to date
        /// first. A failed request gives a status with every flag false.
        /// </summary>
        Task<ControllerStatus> GetControllerStatusAsync();

        Task<bool> SendLostKeysAsync(List<ElectronicKey> lostElectronicKeys);

        /// <summary>
        /// Bundles each key's pending jobs into one remote command session and sends all bundles in
        /// a single request. Only when the controller answers OK are the jobs marked as sent.
        /// </summary>
        Task<bool> SendJobsToControllerAsync(ObservableCollection<Job> summarizedJobs, bool showMessage = true);

        /// <summary>
        /// Returns the IDs of the jobs the controller deleted, null when the call fails.
        /// </summary>
        Task<List<int>> DeleteJobsFromControllerAsync(List<int> jobIds);

        /// <summary>
        /// Returns the jobs the controller has executed and clears them there; with
        /// createNotification each one is also stored as a received-task notification.
        /// </summary>
        Task<ObservableCollection<ControllerJob>> ReceiveJobsFromController(bool createNotification = false);

        Task GetLastRemoteUpdate();

        /// <summary>
        /// This is async void, so the caller cannot await it. The revalidated keys become
        /// notifications and the report is then confirmed to the controller.
        /// </summary>
        void ReceiveRevalidatedKeys();
    }
}
