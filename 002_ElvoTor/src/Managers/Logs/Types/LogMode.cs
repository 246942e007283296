namespace ElvoTor.Managers.Logs.Types
{
    /// <summary>
    /// Log file an entry is written to.
    /// </summary>
    public enum LogMode
    {
        Business,
        Technical,
        Command,
        Installer,
        Remote
    }
}
