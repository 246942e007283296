namespace ElvoTor.CLIQApi.Types
{
    /// <summary>
    /// Result of authenticating the C-Key in the programming device.
    /// </summary>
    public enum CLIQAPICKeyAuthenticationResult
    {
        None,
        Authenticated,
        Canceled,
        Error,
        LocalPDNotConnected,
        CKeyNotInserted,
        CKeyNotFound,
        CKeyDisabled,
        SystemNotFound,
        AACodeNotValid,
        FCodeNotValid,
        InvalidPIN,
        InvalidPUK,
        PINBlocked,
        PUKDisabled
    }
}
