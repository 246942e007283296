namespace ElvoTor.DataModel.SubModel.RemotePDs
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
