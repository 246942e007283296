/*
 * Backs the main window's menu: each command is a small lambda that calls an actions or report
 * service when it runs. DeferredConstructor creates every command, subscribes to the notifications
 * manager's PropertyChanged event and loads the first notifications summary. Dispose removes that
 * subscription again. The notification summary lines do not have their own logic: each line is
 * mapped onto the matching menu command and runs it. The Users list is queried anew, for the
 * current system in the program context, on every read.
 */
namespace ElvoTor.ViewModels.Views.General
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Input;
    using ElvoTor.Actions.Interfaces;
    using ElvoTor.CLIQApi.Types;
    using ElvoTor.Context;
    using ElvoTor.DataModel;
    using ElvoTor.DataModel.Notifications;
    using ElvoTor.FileFormats.SGUFIEngine.Types;
    using ElvoTor.Managers.Notifications.Interfaces;
    using ElvoTor.Managers.Reports.Interfaces;
    using ElvoTor.Parameters.ContextMenu;
    using ElvoTor.Parameters.Lockchart;
    using ElvoTor.Services.Interfaces;
    using ElvoTor.Types.MigrateImportRestore;
    using ElvoTor.Types.Notifications;
    using ElvoTor.UIModel.Columns;
    using ElvoTor.Utils.Commands;
    using ElvoTor.Utils.DependencyInjection;
    using ElvoTor.ViewModels.Bases;
    using ElvoTor.Views.General;

    /// <summary>
    /// View model of the main window's menu: each entry starts a job through its actions or
    /// opens its view. Below, the summary of the notifications, built again when the
    /// notifications manager reports a change.
    /// </summary>
    public class ViewModelMain : ViewModelBase
    {
        #region Actions
        /// <summary>
        /// Each of these properties resolves its service from the service locator on every access;
        /// nothing is cached.
        /// </summary>
        private ISystemsActions SystemsActions => ServiceLocator.Current.GetService<ISystemsActions>();

        private IBackupActions BackupActions => ServiceLocator.Current.GetService<IBackupActions>();

        private IUserActions UserActions => ServiceLocator.Current.GetService<IUserActions>();

        private ILockchartActions LockchartActions => ServiceLocator.Current.GetService<ILockchartActions>();

        private ICKeyActions CKeyActions => ServiceLocator.Current.GetService<ICKeyActions>();

        private IScheduleTemplatesActions ScheduleTemplatesActions => ServiceLocator.Current.GetService<IScheduleTemplatesActions>();

        private IHandOutInTextTemplatesActions HandOutInTextTemplatesActions => ServiceLocator.Current.GetService<IHandOutInTextTemplatesActions>();

        private IReportManager ReportManager => ServiceLocator.Current.GetService<IReportManager>();

        private INotificationsManager NotificationsManager => ServiceLocator.Current.GetService<INotificationsManager>();
        #endregion

        #region UI Binding Methods
        /// <summary>
        /// Users of the current system, each of whom opens his context menu.
        /// </summary>
        public ObservableCollection<User> Users => ServiceLocator.Current.GetService<IUsersService>().GetUsersBySystem(ProgramContext.Current.System.CurrentSystem.ID);

        /// <summary>
        /// All commands are null until DeferredConstructor has run.
        /// </summary>
        public ICommand ShowSystemCardCommand { get; private set; }
        public ICommand ShowSystemListCommand { get; private set; }
        public ICommand ChangeSystemCommand { get; private set; }
        public ICommand MigrateImportRestoreCommand { get; private set; }
        public ICommand ImportSystemExtensionCommand { get; private set; }
        public ICommand ExportSystemCommand { get; private set; }
        public ICommand FullBackupCommand { get; private set; }
        public ICommand SystemBackupCommand { get; private set; }
        public ICommand RestoreFullBackupCommand { get; private set; }
        public ICommand RestoreSystemBackupCommand { get; private set; }
        public ICommand ShowUserContextMenuCommand { get; private set; }
        public ICommand ShowJobListCommand { get; private set; }
        public ICommand ShowLockchartColumnsCommand { get; private set; }
        public ICommand ShowCKeyLockchartCommand { get; private set; }
        public ICommand HandInCKeyCommand { get; private set; }
        public ICommand ChangePINCommand { get; private set; }
        public ICommand ResetPINCommand { get; private set; }
        public ICommand ShowScheduleTemplatesCommand { get; private set; }
        public ICommand NewScheduleTemplateCommand { get; private set; }
        public ICommand NewHandOutTextTemplateCommand { get; private set; }
        public ICommand NewHandInTextTemplateCommand { get; private set; }
        public ICommand SelectCOMPortCommand { get; private set; }
        public ICommand UserListReportCommand { get; private set; }
        public ICommand PersonListReportCommand { get; private set; }
        public ICommand CKeyListReportCommand { get; private set; }
        public ICommand CylinderListReportCommand { get; private set; }
        public ICommand KeyListReportCommand { get; private set; }
        public ICommand LockchartReportCommand { get; private set; }
        public ICommand ShowOverdueKeysNotificationsCommand { get; private set; }
        public ICommand OverdueKeysReportCommand { get; private set; }
        public ICommand OverdueEmployeesReportCommand { get; private set; }
        public ICommand OverdueVisitorsReportCommand { get; private set; }
        public ICommand BackupRemindersReportCommand { get; private set; }
        public ICommand ShowAboutCommand { get; private set; }
        public ICommand ShowLicenseCommand { get; private set; }
        public ICommand ShowLicenseFeaturesCommand { get; private set; }

        /// <summary>
        /// The notifications: a header with the total and a line per category.
        /// </summary>
        public NotificationsSummary NotificationsSummary { get; private set; }

        /// <summary>
        /// Given a line of the summary: the overdue keys line opens the overdue keys list, the
        /// overdue employees and overdue visitors lines their reports, as the menu's entries do.
        /// </summary>
        public ICommand ShowNotificationsCommand { get; private set; }
        #endregion

        #region Public Methods
        public override void DeferredConstructor()
        {
            // Most commands ignore their parameter and have no CanExecute, so they are always
            // enabled.
            ShowSystemCardCommand = new RelayCommand(p => SystemsActions.ShowCard());
            ShowSystemListCommand = new RelayCommand(p => SystemsActions.ShowSystemList());
            ChangeSystemCommand = new RelayCommand(p => SystemsActions.ChangeSystem());
            // Runs the local MigrateImportRestore, which chooses the operation through a view
            // first.
            MigrateImportRestoreCommand = new RelayCommand(p => MigrateImportRestore());
            ImportSystemExtensionCommand = new RelayCommand(p => SystemsActions.ImportSystemExtension());
            ExportSystemCommand = new RelayCommand(p => SystemsActions.ExportSystem());
            FullBackupCommand = new RelayCommand(p => BackupActions.DoFullDatabaseBackup());
            SystemBackupCommand = new RelayCommand(p => BackupActions.DoSystemBackup());
            // Both restore entries pass null as the first argument. The system restore from the
            // menu passes true, true, while the migrate-import-restore path passes true, false.
            RestoreFullBackupCommand = new RelayCommand(p => BackupActions.RestoreFullBackup(null));
            RestoreSystemBackupCommand = new RelayCommand(p => BackupActions.RestoreSystemBackup(null, true, true, BackupImportMode.First));
            // Enabled only when the command parameter is a User, which is then forwarded to
            // ShowUserContextMenu.
            ShowUserContextMenuCommand = new RelayCommand(ShowUserContextMenu, p => p is User);
            ShowJobListCommand = new RelayCommand(p => LockchartActions.ShowJobList());
            ShowLockchartColumnsCommand = new RelayCommand(p => LockchartActions.ShowListSettings(ColumnsSection.LockchartKeys, null));
            ShowCKeyLockchartCommand = new RelayCommand(p => CKeyActions.ShowLockchart());
            HandInCKeyCommand = new RelayCommand(p => ServiceLocator.Current.GetService<IHandInActions>().ShowSelectHandInCKeyList());
            // Both PIN commands target the SystemKey port. Reset also passes the element identity
            // that the CLIQ API actions read from that port when the command runs.
            ChangePINCommand = new RelayCommand(p => CKeyActions.ShowChangePIN(CLIQAPIPDPort.SystemKey));
            ResetPINCommand = new RelayCommand(p => CKeyActions.ShowResetPIN(CLIQAPIPDPort.SystemKey, ServiceLocator.Current.GetService<ICLIQAPIActions>().GetElementIdentity(CLIQAPIPDPort.SystemKey), false));
            ShowScheduleTemplatesCommand = new RelayCommand(p => ScheduleTemplatesActions.ShowScheduleTemplateSelectionList());
            NewScheduleTemplateCommand = new RelayCommand(p => ScheduleTemplatesActions.ShowNewScheduleTemplateCard());
            NewHandOutTextTemplateCommand = new RelayCommand(p => HandOutInTextTemplatesActions.ShowNewHandOutTextTemplateCard());
            NewHandInTextTemplateCommand = new RelayCommand(p => HandOutInTextTemplatesActions.ShowNewHandInTextTemplateCard());
            // This dialog gets its title as a language key string, while About and the license
            // views take their titles from the resources.
            SelectCOMPortCommand = new RelayCommand(p => ViewManager.ShowViewDialog<ViewSelectCOMPort>("VIEW_NAME_CLIQ_CONFIGURATION"));
            UserListReportCommand = new RelayCommand(p => ReportManager.GenerateUserListReport(true));
            PersonListReportCommand = new RelayCommand(p => ReportManager.GeneratePersonListReport(true));
            CKeyListReportCommand = new RelayCommand(p => ReportManager.GenerateCKeyListReport(true));
            CylinderListReportCommand = new RelayCommand(p => ReportManager.GenerateCylinderListReport(true));
            KeyListReportCommand = new RelayCommand(p => ReportManager.GenerateKeyListReport(true));
            // Delegates to ShowLockchartReport, which prepares the selection parameter before
            // opening the settings.
            LockchartReportCommand = new RelayCommand(p => ShowLockchartReport());
            ShowOverdueKeysNotificationsCommand = new RelayCommand(p => ServiceLocator.Current.GetService<IOverdueKeysNotificationsActions>().ShowOverdueKeysNotificationsList());
            OverdueKeysReportCommand = new RelayCommand(p => ReportManager.GenerateOverdueKeysReport());
            OverdueEmployeesReportCommand = new RelayCommand(p => ReportManager.GenerateOverdueEmployeesReport());
            OverdueVisitorsReportCommand = new RelayCommand(p => ReportManager.GenerateOverdueVisitorsReport());
            BackupRemindersReportCommand = new RelayCommand(p => ReportManager.GenerateBackupRemindersReport());
            ShowAboutCommand = new RelayCommand(p => ViewManager.ShowViewDialog<ViewAbout>(Properties.Resources.VIEW_MAIN_MENU_ABOUT));
            ShowLicenseCommand = new RelayCommand(p => ViewManager.ShowViewDialog<ViewLicense>(Properties.Resources.LICENSE));
            ShowLicenseFeaturesCommand = new RelayCommand(p => ViewManager.ShowViewDialog<ViewLicenseFeatures>(Properties.Resources.LICENSE_FEATURES));
            // The line's target command is resolved again on every CanExecute and Execute call.
            // Lines without a mapped type leave the command disabled. The same line object is
            // forwarded to the target command as its parameter.
            ShowNotificationsCommand = new RelayCommand(p => NotificationsLineCommand(p).Execute(p), p => NotificationsLineCommand(p) != null);

            ((INotifyPropertyChanged)NotificationsManager).PropertyChanged += NotificationsManager_PropertyChanged;
            // The first summary is loaded after subscribing, so a change that arrives later still
            // replaces it.
            NotificationsSummary = NotificationsManager.GetNotificationsSummary();
        }

        public override void Dispose()
        {
            ((INotifyPropertyChanged)NotificationsManager).PropertyChanged -= NotificationsManager_PropertyChanged;
            // The handler is removed before the base dispose runs.
            base.Dispose();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Runs the operation chosen in the migrate, import or restore view on a new system.
        /// </summary>
        private void MigrateImportRestore()
        {
            // The operation the user picked decides what runs. Any other returned value does
            // nothing.
            switch (ServiceLocator.Current.GetService<IMigrationImportRestoreActions>().ShowMigrationImportRestoreView())
            {
                case MigrateImportRestoreOperation.Migrate:
                    // Migration and import create a new system, matching the New and FirstImport
                    // modes passed here.
                    SystemsActions.MigrateBackupFile(MigrateBackupMode.New);
                    break;
                case MigrateImportRestoreOperation.Import:
                    SystemsActions.ImportSystem(SGUFIImportMode.FirstImport);
                    break;
                case MigrateImportRestoreOperation.Restore:
                    BackupActions.RestoreSystemBackup(null, true, false, BackupImportMode.First);
                    break;
            }
        }

        private void NotificationsManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to AvailableNotifications rebuild the summary; all other property
            // changes are ignored.
            if (e.PropertyName != nameof(INotificationsManager.AvailableNotifications))
                return;

            // The whole summary object is replaced, and the change is raised by hand because the
            // property has a private auto setter that raises nothing.
            NotificationsSummary = NotificationsManager.GetNotificationsSummary();
            Changed(nameof(NotificationsSummary));
        }

        /// <summary>
        /// The menu's command that a line of the notifications summary runs, if any.
        /// </summary>
        private ICommand NotificationsLineCommand(object line)
        {
            // A line that is null, or not a NotificationSummaryItem, has a null type and falls
            // through to the default case, which returns null.
            switch ((line as NotificationSummaryItem)?.Type)
            {
                // Only these three types map to a command. Other categories give null, which
                // disables ShowNotificationsCommand for that line.
                case NotificationSummaryType.OverdueKey:
                    return ShowOverdueKeysNotificationsCommand;
                case NotificationSummaryType.OverdueEmployee:
                    return OverdueEmployeesReportCommand;
                case NotificationSummaryType.OverdueVisitor:
                    return OverdueVisitorsReportCommand;
                default:
                    return null;
            }
        }

        private void ShowUserContextMenu(object user)
        {
            // The user is stored as a parameter before the context menu opens, so it is already
            // present when ShowContextMenu runs.
            ParameterManager.AddParameter(new ShowContextMenuParameter(user));
            UserActions.ShowContextMenu();
        }

        /// <summary>
        /// Opens the lockchart report's settings on the whole lockchart: the system's cylinders
        /// across, the keys' access rows down, as the report lists them.
        /// </summary>
        private void ShowLockchartReport()
        {
            // The report always covers the current system's whole lockchart.
            int idSystem = ProgramContext.Current.System.CurrentSystem.ID;
            // Cylinders are ordered by Position, while the accesses keep the order the service
            // returns. Both are wrapped as object collections because that is the element type the
            // parameter takes.
            var cylinders = new ObservableCollection<object>(ServiceLocator.Current.GetService<ICylindersService>().GetCylindersBySystem(idSystem).OrderBy(c => c.Position));
            var keys = new ObservableCollection<object>(ServiceLocator.Current.GetService<IAccessesService>().GetAccessesBySystem(idSystem));
            // The selection parameter is added before ShowReportSettings opens the settings view.
            ParameterManager.AddParameter(new LockchartReportSelectionParameter(0, 0, 0, 0, cylinders, keys));
            LockchartActions.ShowReportSettings();
        }
        #endregion
    }
}
