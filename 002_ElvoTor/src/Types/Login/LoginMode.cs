namespace ElvoTor.Types.Login
{
    /// <summary>
    /// How the user logged in.
    /// </summary>
    public enum LoginMode
    {
        None,
        User,
        CKey,
        Support
    }
}
