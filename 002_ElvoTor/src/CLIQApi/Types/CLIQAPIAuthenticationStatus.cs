namespace ElvoTor.CLIQApi.Types
{
    /// <summary>
    /// Whether the programming device has an authenticated system key.
    /// </summary>
    public enum CLIQAPIAuthenticationStatus
    {
        NotAuthenticated,
        Authenticated
    }
}
