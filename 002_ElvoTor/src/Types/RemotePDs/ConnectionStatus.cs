namespace ElvoTor.Types.RemotePDs
{
    /// <summary>
    /// Whether a remote PD is connected.
    /// </summary>
    public enum ConnectionStatus
    {
        NotConnected,
        Connected
    }
}
