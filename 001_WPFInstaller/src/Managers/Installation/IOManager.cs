namespace WPFInstaller.Managers.Installation
{
    using System.IO;
    using System.Reflection;

    /// <summary>
    /// File system helpers of the installer
    /// </summary>
    public static class IOManager
    {
        /// <summary>
        /// Folder of the installer's executable
        /// </summary>
        public static string ExecutingAssemblyLocation()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }
    }
}
