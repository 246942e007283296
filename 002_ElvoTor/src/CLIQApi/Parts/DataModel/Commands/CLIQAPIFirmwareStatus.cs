namespace ElvoTor.CLIQApi.Parts.DataModel.Commands
{
    /// <summary>
    /// Firmware status read from the programming device.
    /// </summary>
    public class CLIQAPIFirmwareStatus
    {
    }
}
