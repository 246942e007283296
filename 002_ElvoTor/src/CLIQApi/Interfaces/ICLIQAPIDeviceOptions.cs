namespace ElvoTor.CLIQApi.Interfaces
{
    /// <summary>
    /// Options (C-Options) of the element on a port
    /// </summary>
    public interface ICLIQAPIDeviceOptions
    {
    }
}
