namespace WPFInstaller.Utils.Installation
{
    using System.Security.Principal;

    /// <summary>
    /// Windows helpers of the installer
    /// </summary>
    public static class WindowsUtils
    {
        /// <summary>
        /// Whether the current user is an administrator
        /// </summary>
        public static bool IsAdministrator()
        {
            using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
            {
                return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
            }
        }
    }
}
