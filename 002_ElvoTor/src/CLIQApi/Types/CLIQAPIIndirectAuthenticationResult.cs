namespace ElvoTor.CLIQApi.Types
{
    /// <summary>
    /// Result of authenticating an element through the authenticated C-Key.
    /// </summary>
    public enum CLIQAPIIndirectAuthenticationResult
    {
        Authenticated,
        Error,
        LocalPDNotConnected,
        CKeyNotIserted,
        CKeyNotAuthenticated,
        ElementNotInserted
    }
}
