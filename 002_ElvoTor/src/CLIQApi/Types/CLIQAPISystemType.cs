namespace ElvoTor.CLIQApi.Types
{
    /// <summary>
    /// Type of a CLIQ system.
    /// </summary>
    public enum CLIQAPISystemType
    {
    }
}
