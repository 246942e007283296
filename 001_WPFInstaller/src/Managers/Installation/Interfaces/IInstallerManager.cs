namespace WPFInstaller.Managers.Installation.Interfaces
{
    using Microsoft.Win32;
    using WPFInstaller.Types;

    /// <summary>
    /// Definition of the installer Manager
    /// </summary>
    public interface IInstallerManager
    {
        /// <summary>
        /// Installs, updates or uninstalls the product from sourceDir
        /// </summary>
        InstallResultType Install(string sourceDir, bool client, bool instance, bool askUninstallSQL, bool install, bool uninstall);

        /// <summary>
        /// Version of the product found in the registry, or "" when it is not installed
        /// </summary>
        string InstalledProductVersion(string product);

        /// <summary>
        /// Installation path of the product found under registry_key
        /// </summary>
        string FindCurrentPath(string product, string registry_key, RegistryKey regParent);
    }
}
