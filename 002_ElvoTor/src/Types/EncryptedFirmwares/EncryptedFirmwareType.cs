namespace ElvoTor.Types.EncryptedFirmwares
{
    /// <summary>
    /// Kind of element an encrypted firmware is for.
    /// </summary>
    public enum EncryptedFirmwareType
    {
        None,
        Cylinder,
        Key,
        CKey,
        Downloader
    }
}
