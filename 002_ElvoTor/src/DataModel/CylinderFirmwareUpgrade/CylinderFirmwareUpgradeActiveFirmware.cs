namespace ElvoTor.DataModel.CylinderFirmwareUpgrade
{
    /// <summary>
    /// Part of the cylinder that a firmware upgrade was writing.
    /// </summary>
    public enum CylinderFirmwareUpgradeActiveFirmware
    {
        None,
        Downloader,
        Firmware
    }
}
