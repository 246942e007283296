namespace ElvoTor.CLIQApi.Types
{
    /// <summary>
    /// One page of a list read from a key.
    /// </summary>
    public class CLIQAPIListInformation
    {
    }
}
