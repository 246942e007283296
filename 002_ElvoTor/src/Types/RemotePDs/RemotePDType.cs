namespace ElvoTor.Types.RemotePDs
{
    /// <summary>
    /// Kind of remote programming device.
    /// </summary>
    public enum RemotePDType
    {
        None,
        WallPD,
        MobilePD,
        NFC,
        RemoteDC
    }
}
