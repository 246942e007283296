namespace ElvoTor.CLIQApi.Types
{
    /// <summary>
    /// Status of a system key, as its information stores it.
    /// </summary>
    public enum CLIQAPISystemKeyStatus
    {
        None = 0
    }
}
