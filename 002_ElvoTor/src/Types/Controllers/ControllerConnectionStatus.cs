namespace ElvoTor.Types.Controllers
{
    /// <summary>
    /// How the last connection to a controller was closed.
    /// </summary>
    public enum ControllerConnectionStatus
    {
        ClosingOK,
        DelayedClosing,
        ClosingError
    }
}
