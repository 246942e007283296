namespace ElvoTor.Actions.Interfaces
{
    using ElvoTor.DataModel;

    /// <summary>
    /// Definition of the Remote PD actions.
    /// </summary>
    public interface IRemotePDActions
    {
        void SwitchActive(RemotePD remotePD);
    }
}
