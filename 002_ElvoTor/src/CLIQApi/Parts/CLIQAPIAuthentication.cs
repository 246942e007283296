namespace ElvoTor.CLIQApi.Parts
{
    /// <summary>
    /// Base of the authentication parts of the CLIQ API
    /// </summary>
    public class CLIQAPIAuthentication
    {
    }
}
