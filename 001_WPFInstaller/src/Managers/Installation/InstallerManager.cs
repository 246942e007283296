/*
 * Installs, updates or removes one product by starting msiexec.exe and waiting for it to exit.
 * Install picks the mode from its flags and from the installed version, which
 * InstalledProductVersion reads from the Windows uninstall registry keys in both the machine and
 * current-user hives. An update first runs a removal through executeBatFile and then an install,
 * and the result of the first call carries into the second. The path selection and confirmation
 * dialogs return their answers as parameters in the parameter manager, which are read after each
 * dialog call returns. An InstallActionStartedMessage is sent before each action, and every
 * failure or exception ends as InstallResultType.Error.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ElvoTor.Managers.Base;
using WPFInstaller.Managers.Installation.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Managers.Views.Interfaces;
using WPFInstaller.Types;
using ElvoTor.Utils.DependencyInjection;
using WPFInstaller.Parameters;
using WPFInstaller.Views.General;
using WPFInstaller.Utils.Installation;
using WPFInstaller.Messages.Installation;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Managers.MessageDialogs.Parameters;
using ElvoTor.Managers.MessageDialogs.Types;
using System.Diagnostics;

namespace WPFInstaller.Managers.Installation
{
    /// <summary>
    /// Representa el manager de instalaciones
    /// </summary>
    public class InstallerManager : ManagerBase, IInstallerManager
    {
        /// <summary>
        /// These services are resolved from ServiceLocator when the instance is created, so the
        /// locator must already have them registered before an InstallerManager is built.
        /// </summary>
        private readonly IParameterManager _parameterManager = ServiceLocator.Current.GetService<IParameterManager>();
        private readonly IMessageDialogManager _messageDialogManager = ServiceLocator.Current.GetService<IMessageDialogManager>();
        private readonly ILogManager _logManager = ServiceLocator.Current.GetService<ILogManager>();
        private readonly IMessageManager _messageManager = ServiceLocator.Current.GetService<IMessageManager>();

        private IParameterManager ParameterManager => _parameterManager;

        private IMessageDialogManager MessageDialogManager => _messageDialogManager;
        private ILogManager LogManager => _logManager;
        private IMessageManager MessageManager => _messageManager;

        public InstallerManager()
        {
        }

        #region Interface

        /// <summary>
        /// Start the installation process
        /// </summary> 
        public InstallResultType Install(string sourceDir, bool client, bool instance, bool askUninstallSQL, bool install, bool uninstall)
        {
            try
            {
                // With neither flag set there is nothing to do. With only instance set, the client
                // branch below is skipped, result stays true and OK is returned.
                if (!client && !instance)
                {
                    return InstallResultType.Error;
                }

                bool result = true;
                bool reboot = false;
                bool isAdmin = WindowsUtils.IsAdministrator();

                //Cliente
                if (client)
                {
                    string guid = StringUtils.GetGUID("CERTIFICADO");
                    var path = FindCurrentPath("CERTIFICADO", @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall", Registry.LocalMachine);

                    // Comprobar si ya existe alguna versión del producto
                    string appInstalled = InstalledProductVersion("CERTIFICADO");
                    bool update = install && appInstalled != "";

                    // In the removal call, uninstallParameters and path2 are joined with no
                    // separator, so the spaces around guid in path2 keep the tokens apart. For
                    // example, the arguments become "/uninstall /Q {guid}  /qn".
                    string uninstallParameters = uninstall || update ? "/uninstall /Q" : "/Q";
                    string installParameters = install ? "install /QN" : "/Q";

                    // A removal targets guid only when it is non-empty. Otherwise, and for a plain
                    // install, the bundled installer under sourceDir is used.
                    string path2 = (uninstall || update) && guid != "" ? " " + guid + " " : sourceDir + @"\certificado.exe";
                    string parameters = "";

                    if (update)
                    {
                        LogManager.LogTechnical(
                               "Trying to update the application...");
                        MessageManager.Send(new InstallActionStartedMessage(InstallStepType.Update));

                        // Passing install = false and uninstall = true makes executeBatFile take
                        // its removal branch, because appInstalled is non-empty whenever update is
                        // true.
                        result = executeBatFile(false, true, result, appInstalled, uninstallParameters, installParameters, path2, parameters, path);
                        LogManager.LogTechnical(
                               "Uninstalled the previous installation.");

                        // After the old version is removed, the install call below takes the bundled
                        // installer path.
                        path2 = sourceDir + @"\certificado.exe";
                        // After this reset, the second call no longer carries "/uninstall", even
                        // if the caller also set the uninstall flag.
                        uninstallParameters = "/Q";
                    }
                    else if (install)
                    {
                        LogManager.LogTechnical(
                            "Checking if installation path is valid.");

                        // The earlier registry-derived path is replaced by the user's choice here.
                        // An empty result means the dialog left no SelectedPathResultParameter.
                        path = SelectPath();

                        if (string.IsNullOrEmpty(path))
                        {
                            MessageDialogManager.ShowError("Installation path selection failed.");

                            LogManager.LogTechnical(
                                "Installation path selection failed.");

                            return InstallResultType.Error;
                        }

                        LogManager.LogTechnical(
                            "Installation path selection was successful: " + path);

                        // This branch runs only when update is false while install is true, so
                        // appInstalled is "" here. CheckPreviuosVersions("") returns true, so the
                        // confirmation dialog is shown on every fresh install.
                        if (CheckPreviuosVersions(appInstalled))
                        {
                            LogManager.LogTechnical(
                                "Uninstalling existing application...");

                            var confirmationModel = ServiceLocator.Current.GetService<IViewManager>().ShowViewDialog<ViewEULA>("Estas actualizando a ");

                            // The dialog's answer is read from the parameter manager. A missing
                            // parameter and any button other than OK both cancel the install with
                            // Error.
                            if (!ParameterManager.ExistsParameter<MessageDialogResultParameter>())
                            {
                                MessageDialogManager.ShowInformation("Installation cancelled by user.");

                                LogManager.LogTechnical(
                                    "Installation cancelled by user.");

                                return InstallResultType.Error;
                            }
                            else if (ParameterManager.GetParameter<MessageDialogResultParameter>().ResultButton != MessageDialogButtonType.OK)
                            {
                                MessageDialogManager.ShowInformation("Installation cancelled by user.");

                                LogManager.LogTechnical(
                                    "Installation cancelled by user.");

                                return InstallResultType.Error;
                            }

                            LogManager.LogTechnical(
                                "Installation confirmed by user.");
                        }

                        // The message is sent before the process starts, so listeners see the step
                        // begin even if msiexec later fails.
                        MessageManager.Send(new InstallActionStartedMessage(InstallStepType.Install));
                    }
                    else // uninstall
                    {
                        MessageManager.Send(new InstallActionStartedMessage(InstallStepType.Uninstall));
                    }

                    // A false result from the update's removal above is passed in and is never reset
                    // to true. So a failed removal during an update keeps the final result false.
                    result = executeBatFile(install, uninstall, result, appInstalled, uninstallParameters, installParameters, path2, parameters, path);
                }

                // reboot is false at this point, so a true result leads to the OK branch.
                if (result && reboot)
                {
                    return InstallResultType.Reboot;
                }
                else if (result)
                {
                    LogManager.LogTechnical(
                        "Installed succesfully.");

                    return InstallResultType.OK;
                }
                else
                {
                    return InstallResultType.Error;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged first. Then the messages of the exception and each inner
                // exception are joined one per line, outermost first, and shown in one error
                // dialog.
                LogManager.LogException(ex);

                string exceptionMessage = "";

                if (ex != null && ex.Message != null)
                {
                    do
                    {
                        exceptionMessage += ex.Message + Environment.NewLine;

                        ex = ex.InnerException;

                    } while (ex != null);

                    MessageDialogManager.ShowError(exceptionMessage);
                }

                return InstallResultType.Error;
            }
        }

        /// <summary>
        /// Obtain form current install version 
        /// </summary>
        /// <param name="product"> Product</param>
        public string InstalledProductVersion(string product)
        {
            // result is passed to GetVersion as its fallback, so a hive with no matching entry
            // yields "".
            string result = "";

            string appInstalledMachine = GetVersion(product, result, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall", Registry.LocalMachine);
            string appInstalledUser = GetVersion(product, result, @"Software\Microsoft\Windows\CurrentVersion\Uninstall", Registry.CurrentUser);

            // The two versions are compared part by part from the left, and the first numeric
            // difference picks a side. For example, machine "2.1.0" against user "2.0.5" gives 1 >
            // 0 at index 1, so machine wins.
            string[] arrayMachine = appInstalledMachine.Split('.');
            string[] arrayUser = appInstalledUser.Split('.');

            // The loop stops at the shorter version. "1.2" against "1.2.3" finds no difference, so
            // the fallback below picks the user-hive value.
            for (int i = 0; i < arrayMachine.Count() && i < arrayUser.Count(); i++)
            {
                int auxmachine;
                int auxuser;
                // An empty version splits to [""], which fails TryParse, so that side is blanked.
                // For example, machine "" against user "1.2" blanks machine at index 0 and the
                // fallback returns "1.2". A part too large for int also fails TryParse.
                bool isNumeric = int.TryParse(arrayMachine[i], out auxmachine);
                if (!isNumeric)
                {
                    appInstalledMachine = "";
                    break;
                }
                isNumeric = int.TryParse(arrayUser[i], out auxuser);
                if (!isNumeric)
                {
                    appInstalledUser = "";
                    break;
                }
                // int.Parse cannot throw here, because both parts just passed TryParse.
                if (int.Parse(arrayMachine[i]) > int.Parse(arrayUser[i]))
                {
                    result = appInstalledMachine;
                    break;
                }
                else if (int.Parse(arrayUser[i]) > int.Parse(arrayMachine[i]))
                {
                    result = appInstalledUser;
                    break;
                }
            }
            // When the loop found no difference, a non-empty user-hive version wins, then a
            // non-empty machine version. A side that had a non-numeric part was blanked above, so
            // the other side wins.
            if (result == "")
            {
                result = appInstalledMachine != "" ? appInstalledMachine : result;
                result = appInstalledUser != "" ? appInstalledUser : result;
            }

            return result;
        }

        /// <summary>
        /// Obtain the instalation path 
        /// </summary>
        /// <param name="product">Product</param>
        public string FindCurrentPath(string product, string registry_key, RegistryKey regParent)
        {
            string path = "";
            // The uninstall key is opened read-only. When it is missing, "" is returned.
            using (RegistryKey key = regParent.OpenSubKey(registry_key))
            {
                if (key != null)
                {
                    // The match is case-insensitive on the text "product - " anywhere in the
                    // subkey name, and when several subkeys match, the last one wins.
                    foreach (string value in key.GetSubKeyNames().Where(x => x.IndexOf(product + " - ", StringComparison.OrdinalIgnoreCase) != -1))
                    {
                        // The path is the part of the name before the marker, with each backslash
                        // doubled. For a subkey "D:\Tools\P - x" with product "P", the result is
                        // "D:\\Tools\\".
                        path = value.Substring(0, value.IndexOf(product + " - ", StringComparison.OrdinalIgnoreCase)).Replace(@"\", @"\\");
                    }
                }
            }

            return path;
        }

        #endregion Interface

        #region Private Methods

        /// <summary>
        /// Launch the installer process
        /// </summary>
        /// <param name="install"> Whether to install</param>
        /// <param name="uninstall"> Whether uninstall</param>
        /// <param name="result"> Result</param>
        /// <param name="appInstalled"> App installed</param>
        /// <param name="uninstallParameters"> Uninstall parameters</param>
        /// <param name="installParameters"> Install parameters</param>
        /// <param name="path2"> Obtain the instalation path</param>
        /// <param name="parameters"> Parameters</param>
        /// <param name="path"> Path</param>
        private bool executeBatFile(bool install, bool uninstall, bool result, string appInstalled, string uninstallParameters, string installParameters, string path2, string parameters, string path)
        {
            // When neither an install nor the removal of a present version is asked for, no
            // process runs and the incoming result is returned unchanged.
            if (install || (uninstall && appInstalled != ""))
            {
                Process p = new Process();

                p.StartInfo.FileName = "msiexec.exe";

                // When uninstall is true and a version is present, removal is chosen over install,
                // even if install is also true.
                if (uninstall && appInstalled != "")
                {
                    p.StartInfo.Arguments = uninstallParameters + path2 + @" /qn";
                }
                else
                {
                    // For example, with installParameters "install /QN", path2
                    // "C:\src\certificado.exe" and path "D:\Target", the arguments are: install
                    // /QN C:\src\certificado.exe "D:\Target".
                    p.StartInfo.Arguments = installParameters + " " + path2 + " \"" + path + "\"";
                }

                p.Start();

                // The call blocks until msiexec exits, so the exit code below is final.
                p.WaitForExit();

                // With a non-zero exit code, both the install and uninstall checks can fire in one
                // call, each logging and showing its own error.
                if (p.ExitCode != 0)
                {
                    if (install)
                    {
                        // "upload" is used when no earlier version was found, and "update"
                        // otherwise.
                        string text = appInstalled == "" ? "upload" : "update";
                        LogManager.LogError(text + ". ErrorCode: " + p.ExitCode.ToString());

                        MessageDialogManager.ShowError("Error while trying to " + text + " " + parameters + @"\certificado.exe\nErrorCode: " + p.ExitCode.ToString());

                        // result is only ever set to false in this method, never back to true, so
                        // a false passed in from an earlier call survives.
                        result = false;
                    }
                    if (uninstall)
                    {
                        LogManager.LogError("Error while uninstalling. ErrorCode: " + p.ExitCode.ToString());

                        MessageDialogManager.ShowError("Error while uninstalling.\nPath: " + parameters + @"\certificado.exe\nErrorCode: " + p.ExitCode.ToString());

                        result = false;
                    }
                }
                else
                {
                    if (install)
                    {
                        LogManager.LogTechnical("Installation completed with result: " + p.ExitCode);
                    }
                    else
                    {
                        LogManager.LogTechnical("Uninstalled the previous installation with result: " + p.ExitCode);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Obtain whether there is a previous version
        /// </summary>
        /// <param name="product">Product</param>
        /// <param name="result">Result</param>
        /// <param name="regTexto">Register type</param>
        /// <param name="regParent">Parent register type</param>
        private string GetVersion(string product, string result, string regTexto, Microsoft.Win32.RegistryKey regParent)
        {
            // When the key is missing, the incoming result is returned unchanged.
            using (Microsoft.Win32.RegistryKey key = regParent.OpenSubKey(regTexto))
            {
                if (key != null)
                {
                    // Each matching subkey's DisplayVersion value is read.
                    foreach (string keyName in key.GetSubKeyNames().Where(_ => _.IndexOf(product + " - ", StringComparison.OrdinalIgnoreCase) != -1))
                    {
                        // Each matching subkey is opened read-only and disposed after its values
                        // are read.
                        using (Microsoft.Win32.RegistryKey subKey = key.OpenSubKey(keyName))
                        {
                            if (subKey != null)
                            {
                                foreach (string valueName in subKey.GetValueNames().Where(_ => _ == "DisplayVersion"))
                                {
                                    if (valueName != null)
                                    {
                                        // The data of the DisplayVersion value is kept without
                                        // quotes. The last match wins, and the incoming result is
                                        // returned when nothing matches.
                                        result = subKey.GetValue(valueName).ToString().Replace("\"", "");
                                    }
                                }
                            }

                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Obtain the installation route
        /// </summary>
        private string SelectPath()
        {
            string path = "";

            // The chosen path is read from a SelectedPathResultParameter after the dialog call
            // returns. Without that parameter, "" is returned, which Install treats as a failed
            // selection.
            ServiceLocator.Current.GetService<IViewManager>().ShowViewDialog<ViewSelectInstallLocation>("Selecciona la ruta de instalación");
            if (ParameterManager.ExistsParameter<SelectedPathResultParameter>())
            {
                path = ParameterManager.GetParameter<SelectedPathResultParameter>().Path;
            }
            return path;
        }

        /// <summary>
        /// Check previous versions
        /// </summary>
        /// <param name="appInstalled"> Check if an app is installed</param>
        private bool CheckPreviuosVersions(string appInstalled)
        {
            bool result = false;

            // Empty parts are dropped, so "" gives an empty list, and "1..2" gives ["1","2"].
            var appInstalledVersion = appInstalled.Split('.').Where(_ => !string.IsNullOrEmpty(_)).ToList();
            var currentVersion = "1.0.0.0".Split('.').Where(_ => !string.IsNullOrEmpty(_)).ToList();

            for (int i = 0; i < currentVersion.Count() && i < appInstalledVersion.Count(); i++)
            {
                // A non-numeric part makes int.Parse throw. When this runs inside Install, that
                // exception ends in its catch block, which returns Error.
                if (int.Parse(appInstalledVersion[i]) < int.Parse(currentVersion[i]))
                {
                    result = true;
                    break;
                }
                else if (int.Parse(appInstalledVersion[i]) > int.Parse(currentVersion[i]))
                {
                    break;
                }
            }

            // An empty version counts as older, so a product that is not installed returns true.
            if (appInstalledVersion.Count == 0)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Copy files
        /// </summary>
        /// <param name="source">Source</param>
        /// <param name="destination">Destination</param>
        private static void CopyFiles(DirectoryInfo source, DirectoryInfo destination)
        {
            // Files that already exist in the destination are overwritten.
            foreach (FileInfo fileInfo in source.GetFiles())
            {
                fileInfo.CopyTo(System.IO.Path.Combine(destination.FullName, fileInfo.Name), true);
            }
            foreach (DirectoryInfo directoryInfo1 in source.GetDirectories())
            {
                // CreateSubdirectory also returns an existing folder, so copying into a tree that
                // already exists merges into it. The method then recurses into each subfolder.
                DirectoryInfo subdirectory = destination.CreateSubdirectory(directoryInfo1.Name);
                InstallerManager.CopyFiles(directoryInfo1, subdirectory);
            }
        }
        #endregion Private Methods
    }
}
