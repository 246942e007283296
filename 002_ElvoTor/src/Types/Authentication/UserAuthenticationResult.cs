namespace ElvoTor.Types.Authentication
{
    /// <summary>
    /// How the user login view ended.
    /// </summary>
    public enum UserAuthenticationResult
    {
        Canceled,
        Authenticated,
        Support
    }
}
