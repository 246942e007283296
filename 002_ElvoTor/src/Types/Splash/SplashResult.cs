namespace ElvoTor.Types.Splash
{
    /// <summary>
    /// How the splash screen ended.
    /// </summary>
    public enum SplashResult
    {
        OK,
        Error
    }
}
