namespace ElvoTor.Actions.Interfaces
{
    using ElvoTor.Types.Splash;

    /// <summary>
    /// Definition of the splash actions
    /// </summary>
    public interface ISplashActions
    {
        SplashResult ShowSplashScreen();
    }
}
