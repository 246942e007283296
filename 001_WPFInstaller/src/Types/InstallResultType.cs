namespace WPFInstaller.Types
{
    /// <summary>
    /// Result of an installation
    /// </summary>
    public enum InstallResultType
    {
        OK,
        Error,
        Reboot
    }
}
