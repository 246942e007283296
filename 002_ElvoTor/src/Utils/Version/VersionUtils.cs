using System.Reflection;

namespace ElvoTor.Utils.Version
{
    /// <summary>
    /// Version of the running program.
    /// </summary>
    public class VersionUtils
    {
        /// <summary>
        /// Version of the program's assembly, as major.minor.build.revision.
        /// </summary>
        public string GetVersionNumber()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        /// <summary>
        /// Copyright of the program's assembly; empty where it has none.
        /// </summary>
        public string GetCopyright()
        {
            AssemblyCopyrightAttribute copyright = Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyCopyrightAttribute>();
            return copyright == null ? string.Empty : copyright.Copyright;
        }
    }
}
