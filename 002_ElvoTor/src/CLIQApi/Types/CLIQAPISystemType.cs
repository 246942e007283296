namespace ElvoTor.CLIQApi.Types
{
    /// <summary>
    /// Type of a CLIQ system, as its system information stores it.
    /// </summary>
    public enum CLIQAPISystemType
    {
        None = 0
    }
}
