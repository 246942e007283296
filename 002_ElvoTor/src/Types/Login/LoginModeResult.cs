namespace ElvoTor.Types.Login
{
    /// <summary>
    /// Mode the program was logged in to, or NotValid.
    /// </summary>
    public enum LoginModeResult
    {
        NotValid,
        CKeyMode,
        UserMode,
        SupportMode
    }
}
