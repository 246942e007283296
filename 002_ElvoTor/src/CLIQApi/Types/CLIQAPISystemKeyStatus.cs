namespace ElvoTor.CLIQApi.Types
{
    /// <summary>
    /// Status of a system key.
    /// </summary>
    public enum CLIQAPISystemKeyStatus
    {
    }
}
