/*
 * Drives the installer's main window. On startup it compares the product version already
 * installed, as reported by the installer manager, with the version text shipped beside the
 * running executable, and sets flags the view binds to. BeginInstall and Uninstall run the same
 * Install routine on a background task with different skip flags, then recompute those flags.
 * While that work runs, InstallActionStartedMessage notifications update the current step and the
 * Processing flag. The fields isNewInstall, skipBackup and rebootRequired carry state between the
 * version check, the install routine and the close command, which can launch the installed
 * program.
 */
namespace WPFInstaller.ViewModels.Views.General
{
    using Microsoft.Win32;
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using WPFInstaller.Managers.Installation;
    using WPFInstaller.Managers.Installation.Interfaces;
    using ElvoTor.Managers.Logs.Interfaces;
    using ElvoTor.Managers.MessageDialogs.Types;
    using ElvoTor.Managers.Views.Commands;
    using ElvoTor.Managers.Views.Commands.CommandsParameters;
    using WPFInstaller.Messages.Installation;
    using WPFInstaller.Properties;
    using WPFInstaller.Types;
    using ElvoTor.Utils.Commands;
    using ElvoTor.Utils.DependencyInjection;
    using ElvoTor.ViewModels.Bases;
    using WPFInstaller.Views.General;

    public class ViewModelMain : ViewModelBase
    {
        #region Private Fields
        private bool processing;
        private string installedVersion;
        private string newVersion;
        private bool upToDate;
        private bool majorUpdate;

        /// <summary>
        /// Starts true and becomes false only when ComputeInitialProperties finds an installed
        /// version or BeginInstall fails; Install passes it straight to the installer manager.
        /// </summary>
        private bool isNewInstall = true;
        /// <summary>
        /// Shadowed by locals of the same name in BeginInstall and Uninstall; Install reads the
        /// field explicitly as this.skipBackup and passes it alongside its parameter of the same
        /// name.
        /// </summary>
        private bool skipBackup = false;
        private bool runAfterInstall = false;
        private bool runAfterInstallVisible = false;
        private bool doneVisible = false;
        private InstallStepType installationStep;

        /// <summary>
        /// Set by Install when the installer manager returns Reboot, and read by BeginInstall to
        /// choose between the reboot dialog and the run-after-install option.
        /// </summary>
        private bool rebootRequired = false;
        #endregion

        #region Constructors
        public ViewModelMain()
        {
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// ComputeInitialProperties has to run before the log calls below, because they read the
        /// InstalledVersion and NewVersion values it sets.
        /// </summary>
        public override void DeferredConstructor()
        {
            InitializeCommands();
            ConstructCommandParameters();
            ComputeInitialProperties();
            SubscribeMessages();

            if (!string.IsNullOrEmpty(InstalledVersion))
            {
                LogManager.LogTechnical(InstalledVersion);
            }
            else
            {
                LogManager.LogTechnical(Resources.MainWindow_NotInstalled);
            }
            LogManager.LogTechnical(NewVersion);
        }

        /// <summary>
        /// Detaches the message handler so the message manager no longer calls into this view model
        /// after disposal.
        /// </summary>
        public override void Dispose()
        {
            UnsubscribeMessages();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Each setter raises Changed on every assignment, even an unchanged one, so bindings
        /// refresh each time ComputeInitialProperties reruns.
        /// </summary>
        public string NewVersion
        {
            get
            {
                return newVersion;
            }
            set
            {
                newVersion = value;
                Changed(nameof(NewVersion));
            }
        }

        public string InstalledVersion
        {
            get
            {
                return installedVersion;
            }
            set
            {
                installedVersion = value;
                Changed(nameof(InstalledVersion));
            }
        }

        public bool UpToDate
        {
            get
            {
                return upToDate;
            }
            set
            {
                upToDate = value;
                Changed(nameof(UpToDate));
            }
        }

        public bool MajorUpdate
        {
            get
            {
                return majorUpdate;
            }
            set
            {
                majorUpdate = value;
                Changed(nameof(MajorUpdate));
            }
        }

        public bool Processing
        {
            get
            {
                return processing;
            }
            set
            {
                processing = value;
                Changed(nameof(Processing));
            }
        }

        public bool IsNewInstall
        {
            get
            {
                return isNewInstall;
            }
            set
            {
                isNewInstall = value;
                Changed(nameof(IsNewInstall));
            }
        }

        public bool RunAfterInstall
        {
            get
            {
                return runAfterInstall;
            }
            set
            {
                runAfterInstall = value;
                Changed(nameof(RunAfterInstall));
            }
        }

        public bool RunAfterInstallVisible
        {
            get
            {
                return runAfterInstallVisible;
            }
            set
            {
                runAfterInstallVisible = value;
                Changed(nameof(RunAfterInstallVisible));
            }
        }

        public bool DoneVisible
        {
            get
            {
                return doneVisible;
            }
            set
            {
                doneVisible = value;
                Changed(nameof(DoneVisible));
            }
        }

        public InstallStepType InstallationStep
        {
            get
            {
                return installationStep;
            }
            set
            {
                installationStep = value;
                Changed(nameof(InstallationStep));
            }
        }
		#endregion

		#region Private Properties
		/// <summary>
		/// Both managers are fetched from the service locator on every access rather than cached.
		/// </summary>
		private IInstallerManager InstallerManager => ServiceLocator.Current.GetService<IInstallerManager>();

        private ILogManager LogManager => ServiceLocator.Current.GetService<ILogManager>();
        #endregion

        #region Private Methods
        private void InitializeCommands()
        {
            CloseViewCommand = new RelayCommand(CloseView);
            BeginInstallCommand = new RelayCommand(BeginInstall);
            UninstallCommand = new RelayCommand(Uninstall);
        }

        /// <summary>
        /// Runs at startup and again after each install or uninstall. UpToDate is reset first; the
        /// other flags keep earlier values unless a path below sets them.
        /// </summary>
        private void ComputeInitialProperties()
        {
            UpToDate = false;
            var latest = InstallerManager.InstalledProductVersion(Resources.WPFNavigation);
            // Line breaks are removed so a trailing newline in the version file does not spoil the
            // string comparison below.
            var install = File.ReadAllText(Path.Combine(IOManager.ExecutingAssemblyLocation(), Resources.VersionTextFile)).Replace(Environment.NewLine, "");
            var latestNums = latest.Split('.').Where(part => !string.IsNullOrEmpty(part)).ToList();
            var installNums = install.Split('.').Where(part => !string.IsNullOrEmpty(part)).ToList();
            if (latestNums.Count() == 4)
            {
                if (int.Parse(latestNums[3]) == 0)
                {
                    latest = latest.Substring(0, latest.Length - 2);
                }
            }
            if (installNums.Count() == 4)
            {
                if (int.Parse(installNums[3]) == 0)
                {
                    install = install.Substring(0, install.Length - 2);
                }
            }
            // An empty installed version means the product is not installed, so the installed
            // label is cleared.
            if (latest != "")
            {
                InstalledVersion = Resources.VersionInstalled;
            }
            else
            {
                InstalledVersion = "";
            }
            NewVersion = Resources.VersionCheck;

            // Identical texts mean the installed version matches the shipped one, so it is marked
            // up to date and handled as an existing install.
            if (latest == install)
            {
                UpToDate = true;

                IsNewInstall = false;
                skipBackup = true;
                return;
            }

            // Walks the parts left to right until one differs; UpToDate is set only when the
            // installed part is larger. E.g. installed 2.1 against shipped 2.0 sets it at index 1,
            // while 1.9 against 2.0 breaks at index 0 and leaves it false.
            for (int i = 0; i < installNums.Count() && i < latestNums.Count(); i++)
            {
                if (int.Parse(latestNums[i]) < int.Parse(installNums[i]))
                    break;
                if (int.Parse(latestNums[i]) > int.Parse(installNums[i]))
                {
                    UpToDate = true;
                    break;
                }
            }

            // With no installed version parts, nothing is installed; IsNewInstall is set and
            // skipBackup keeps its value.
            if (latestNums.Count() == 0)
            {
                IsNewInstall = true;
                return;
            }

            // A lower installed major number than the shipped one, e.g. 1.x against 2.0, flags a
            // major update.
            if (int.Parse(latestNums[0]) < int.Parse(installNums[0]))
            {
                MajorUpdate = true;
            }

            IsNewInstall = false;
            skipBackup = true;
        }

        /// <summary>
        /// When a version is already installed, the user must confirm overwriting it; any answer
        /// other than Yes cancels.
        /// </summary>
        private async void BeginInstall(object obj)
        {
            if (InstallerManager.InstalledProductVersion(Resources.WPFNavigation) != "" && MessageDialogManager.ShowQuestion_No_Yes(Resources.MainWindowMessageBox2) != MessageDialogButtonType.Yes)
                return;
            MajorUpdate = false;
            // These locals shadow the field; Install receives them as parameters while still
            // reading the field directly.
            bool skipBackup = true;
            bool skipInstall = false;
            Processing = true;
            // Task.Run keeps the installer work off the UI thread, and the code after await
            // resumes on the captured UI context to update bound properties.
            bool success = await Task.Run(() => Install(skipBackup, skipInstall));
            if (success)
            {
                Processing = false;
                InstallationStep = InstallStepType.None;
                DoneVisible = true;
                // Re-reading versions after success updates the labels and flags to the newly
                // installed version.
                ComputeInitialProperties();

                if (rebootRequired)
                {
                    var view = ViewManager.ShowViewDialog<ViewRebootMessage>(Resources.MainWindowMessageBox3);
                }
                else
                {
                    RunAfterInstallVisible = true;
                }
            }
            else 
            {
                // On failure the field is cleared and the uninstall path runs, which also resets
                // Processing, since this branch leaves it set.
                IsNewInstall = false;
                this.skipBackup = false;
                Uninstall(null);
            }
        }

        /// <summary>
        /// Runs Install with skipInstall set. Run-after-install is cleared first so CloseView will
        /// not launch the program, and both outcomes reset Processing and the step and recompute
        /// the flags.
        /// </summary>
        private async void Uninstall(object obj)
        {
            bool skipBackup = false;
            bool skipInstall = true;
            RunAfterInstallVisible = false;
            RunAfterInstall = false;
            Processing = true;
            bool success = await Task.Run(() => Install(skipBackup, skipInstall));
            if (success)
            {
                Processing = false;
                InstallationStep = InstallStepType.None;
                ComputeInitialProperties();
            }
            else
            {
                Processing = false;
                InstallationStep = InstallStepType.None;
                ComputeInitialProperties();
            }
        }

        /// <summary>
        /// ClosingProgram is set before the close command executes. With RunAfterInstall checked,
        /// the install folder is looked up under HKEY_LOCAL_MACHINE and the executable name is
        /// appended by plain string concatenation before it is started.
        /// </summary>
        private void CloseView(object obj)
        {
            ClosingProgram = true;
            if (RunAfterInstall)
            {
                string path = InstallerManager.FindCurrentPath(Resources.WPFNavigation, Resources.WPFNavigation, Registry.LocalMachine);
                Process.Start(path + Resources.WPFNavigationEXE);
            }
            new CloseViewCommand().Execute(obj);
        }

        /// <summary>
        /// Runs on a worker thread. Only Error counts as failure; Reboot counts as success but
        /// records that a restart is needed.
        /// </summary>
        private bool Install(bool skipBackup, bool skipInstall)
        {
            var result = InstallerManager.Install(AppDomain.CurrentDomain.BaseDirectory, true, isNewInstall, this.skipBackup, skipBackup, skipInstall);
            if (result == InstallResultType.Reboot)
            {
                rebootRequired = true;
            }
            return result != InstallResultType.Error;
        }
        #endregion

        #region Commands
        public ICommand BeginInstallCommand { get; set; }
        public ICommand UninstallCommand { get; set; }
        #endregion

        #region Command Parameters
        /// <summary>
        /// CloseViewCommandParams carries this view's ViewID so the shared close command targets
        /// this window.
        /// </summary>
        private void ConstructCommandParameters()
        {
            CloseVisible = true;
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
        }
        #endregion
        #region Messaging
        private void SubscribeMessages()
        {
            MessageManager.Subscribe<InstallActionStartedMessage>(Handle_InstallActionStartedMessage);
        }

        private void UnsubscribeMessages()
        {
            MessageManager.Unsubscribe<InstallActionStartedMessage>(Handle_InstallActionStartedMessage);
        }

        /// <summary>
        /// Mirrors the reported step; Processing stays true for every step except Done.
        /// </summary>
        private void Handle_InstallActionStartedMessage(InstallActionStartedMessage obj)
        {
            InstallationStep = obj.Action;
            if(InstallationStep != InstallStepType.Done)
            {
                Processing = true;
            }
            else
            {
                Processing = false;
            }
        }
        #endregion
    }
}
