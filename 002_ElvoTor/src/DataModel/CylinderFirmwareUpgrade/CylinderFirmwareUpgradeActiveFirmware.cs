namespace ElvoTor.DataModel.CylinderFirmwareUpgrade
{
    /// <summary>
    /// Which firmware of a cylinder an upgrade session item works on.
    /// </summary>
    public enum CylinderFirmwareUpgradeActiveFirmware
    {
        Firmware,
        Downloader
    }
}
