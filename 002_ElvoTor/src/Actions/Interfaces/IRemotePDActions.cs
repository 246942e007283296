namespace ElvoTor.Actions.Interfaces
{
    using ElvoTor.DataModel;

    /// <summary>
    /// Definition of the Remote PD actions.
    /// </summary>
    public interface IRemotePDActions
    {
        void SwitchActive(RemotePD remotePD);

        /// <summary>
        /// Shows the card of the remote PD given before in a ShowCardParameter.
        /// </summary>
        void ShowCard();

        /// <summary>
        /// Shows the context menu of the remote PD in the ShowContextMenuParameter.
        /// </summary>
        void ShowContextMenu();
    }
}
