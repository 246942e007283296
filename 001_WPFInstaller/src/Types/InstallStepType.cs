namespace WPFInstaller.Types
{
    /// <summary>
    /// Step the installation is running
    /// </summary>
    public enum InstallStepType
    {
        None,
        Install,
        Update,
        Uninstall,
        Done
    }
}
