namespace WPFInstaller.Managers.Installation
{
    using System;
    using System.IO;
    using System.Reflection;

    /// <summary>
    /// File system helpers of the installer
    /// </summary>
    public static class IOManager
    {
        /// <summary>
        /// Folder the installer's executable was loaded from
        /// </summary>
        public static string ExecutingAssemblyLocation()
        {
            return Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
        }
    }
}
