namespace ElvoTor.Types.EncryptedFirmwares
{
    /// <summary>
    /// Kind of element whose firmware is upgraded.
    /// </summary>
    public enum UpgradeFirmwareElementType
    {
        Cylinder,
        Key,
        CKey
    }
}
