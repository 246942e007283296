namespace ElvoTor.Types.RemotePDs
{
    /// <summary>
    /// Whether a remote programming device is in use.
    /// </summary>
    public enum RemotePDStatus
    {
        Active,
        Inactive
    }
}
