/*
 * Reports three process-level facts: whether the current Windows user is in the built-in
 * Administrators role, whether another process shares the entry assembly's file name, and whether
 * any process with the configured installer name is running.
 */
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Principal;

namespace ElvoTor.Utils.Instances
{
    public class ApplicationInstanceUtils
    {
        #region Constructors

        public ApplicationInstanceUtils()
        {
            
        }

        #endregion

        #region Public Methods

        public bool IsAdministrator()
        {
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);

            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        public bool IsInstanceRunning()
        {
            // Processes are matched by the entry assembly's file name without extension. The
            // current process is always one of them, so only a count above one means another copy
            // is running.
            if (Process.GetProcessesByName(Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location)).Length > 1)
            {
                return true;
            }

            return false;
        }

        public bool IsInstallerRunning()
        {
            if (Process.GetProcessesByName(CSIQ.CUSTID_INSTALLER_PROCESS_NAME).Length > 0)
            {
                return true;
            }

            return false;
        }

        #endregion
    }
}
