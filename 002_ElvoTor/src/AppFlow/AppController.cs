/*
 * Builds the program's object graph in the shared ServiceLocator and drives startup. Start
 * registers the normal mode and shows the splash; ChooseLoginMode, ConnectDatabase and Login then
 * run in turn, each only after the one before succeeded, and ShowMainView ends the chain. Every
 * registration pass begins with RegisterManagers, which clears the locator, so a switch to demo
 * mode rebuilds everything instead of patching it. Within a pass the order is fixed: shared
 * managers, the mode's managers and transceivers, services, language and columns setup, then
 * actions. ChangeSystem reuses Login and ShowMainView after closing the main window.
 */
namespace ElvoTor.AppFlow
{
    using System.IO;
    using System.Windows;
    using ElvoTor.Actions;
    using ElvoTor.Actions.Interfaces;
    using ElvoTor.CLIQApi;
    using ElvoTor.CLIQApi.Interfaces;
    using ElvoTor.CLIQApi.Parts;
    using ElvoTor.CLIQApi.Parts.Demo;
    using ElvoTor.Context;
    using ElvoTor.FileFormats.Backup;
    using ElvoTor.Managers;
    using ElvoTor.Managers.BackwardsStorage;
    using ElvoTor.Managers.BackwardsStorage.Interfaces;
    using ElvoTor.Managers.Branding;
    using ElvoTor.Managers.Branding.Interfaces;
    using ElvoTor.Managers.CKeySessions;
    using ElvoTor.Managers.CKeySessions.Interfaces;
    using ElvoTor.Managers.Database;
    using ElvoTor.Managers.Database.DataModel;
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates;
    using ElvoTor.Managers.DBUpdates.Interfaces;
    using ElvoTor.Managers.FileDialogs;
    using ElvoTor.Managers.FileDialogs.Interfaces;
    using ElvoTor.Managers.Fragments;
    using ElvoTor.Managers.Fragments.Interfaces;
    using ElvoTor.Managers.Languages;
    using ElvoTor.Managers.Languages.Interfaces;
    using ElvoTor.Managers.License;
    using ElvoTor.Managers.License.Interfaces;
    using ElvoTor.Managers.Locations;
    using ElvoTor.Managers.Locations.Interfaces;
    using ElvoTor.Managers.Logs;
    using ElvoTor.Managers.Logs.Interfaces;
    using ElvoTor.Managers.MessageDialogs;
    using ElvoTor.Managers.MessageDialogs.Interfaces;
    using ElvoTor.Managers.Messages;
    using ElvoTor.Managers.Messages.Interfaces;
    using ElvoTor.Managers.Notifications;
    using ElvoTor.Managers.Notifications.Interfaces;
    using ElvoTor.Managers.Parameters;
    using ElvoTor.Managers.Parameters.Interfaces;
    using ElvoTor.Managers.Reports;
    using ElvoTor.Managers.Reports.Interfaces;
    using ElvoTor.Managers.ViewModels;
    using ElvoTor.Managers.ViewModels.Interfaces;
    using ElvoTor.Managers.Views;
    using ElvoTor.Managers.Views.Interfaces;
    using ElvoTor.Messages.General;
    using ElvoTor.Services;
    using ElvoTor.Services.Implementations;
    using ElvoTor.Services.Interfaces;
    using ElvoTor.Transceivers.DatabaseTransceivers;
    using ElvoTor.Transceivers.Demo;
    using ElvoTor.Transceivers.Interfaces;
    using ElvoTor.Types.Login;
    using ElvoTor.Types.Splash;
    using ElvoTor.Views.General;
    using ElvoTor.Utils.DependencyInjection;
    using ElvoTor.Utils.Security;

    /// <summary>
    /// Runs the program: registers its managers, services, transceivers and actions in the
    /// service locator and leads it from its start to the main window.
    /// </summary>
    public class AppController
    {
        #region Constants
        /// <summary>
        /// Key under which the view manager shows the main window and later closes it; ShowMainView
        /// and ChangeSystem must use the same value.
        /// </summary>
        private const string MainViewID = "VIEW_NAME_MAIN";
        /// <summary>
        /// Demo data file looked for in the program's own folder, as returned by the location
        /// manager, when no licence file is found.
        /// </summary>
        private const string DemoDataFileName = "DemoData.fmb";
        /// <summary>
        /// Passed to FMBImporter, wrapped in a ProtectedString, together with the demo data file
        /// path.
        /// </summary>
        private const string DemoDataPassword = "demo";
        #endregion

        #region Public Methods
        /// <summary>
        /// Starts the program: puts itself in the program context, registers the program for the
        /// normal mode and shows the splash screen; then chooses the login mode, prepares its
        /// database, logs in and shows the main window. The program ends where a step fails.
        /// </summary>
        public void Start()
        {
            // The controller is stored in the program context before the context's Initialize call
            // runs.
            ProgramContext.Current.AppController = this;
            ProgramContext.Current.Initialize();

            // With OnExplicitShutdown, closing the splash, login or settings windows does not end
            // the WPF application; only Application.Shutdown does, until ShowMainView switches to
            // OnMainWindowClose.
            Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;

            // The normal mode is registered first because the splash actions and the licence check
            // in ChooseLoginMode are resolved from it; ChooseLoginMode may replace it with the
            // demo mode.
            RegisterLoginMode(false);

            // The || chain short-circuits, so each step runs only after the one before succeeded.
            // For example, a splash result other than OK skips the licence, database and login
            // steps and goes straight to shutdown.
            if (ServiceLocator.Current.GetService<ISplashActions>().ShowSplashScreen() != SplashResult.OK
                || !ChooseLoginMode()
                || !ConnectDatabase()
                || !Login())
            {
                // An explicit call is needed because the shutdown mode set above never ends the
                // program on its own.
                Application.Current.Shutdown();
                return;
            }

            // Reached only when all four steps succeeded.
            ShowMainView();
        }

        /// <summary>
        /// Changes the system: closes the main window and, unless the system key of the current
        /// system has just been authenticated, logs in again; then shows the main window anew.
        /// </summary>
        /// <param name="systemKeyAuthenticated">If the authentication data are already set</param>
        public void ChangeSystem(bool systemKeyAuthenticated)
        {
            // Closes the view shown under the same key that ShowMainView used.
            ServiceLocator.Current.GetService<IViewManager>().CloseView(MainViewID);
            // The systems service is reset before the next login, which reads the list of systems
            // from it.
            ServiceLocator.Current.GetService<ISystemsService>().Reset();

            // When systemKeyAuthenticated is true, Login is never called; when it is false and
            // Login fails, the program ends instead of showing the main window.
            if (!systemKeyAuthenticated && !Login())
            {
                Application.Current.Shutdown();
                return;
            }

            // ShowMainView starts the notification and archival managers again and shows a new
            // main window.
            ShowMainView();
        }

        /// <summary>
        /// Registers the program for a login mode in place of any registered before: the shared
        /// managers, the mode's managers and transceivers, the services and the actions, and
        /// activates the default language and the columns of the lists.
        /// </summary>
        /// <param name="demoMode">If the demo mode is registered, else the normal mode</param>
        public void RegisterLoginMode(bool demoMode)
        {
            // RegisterManagers clears the locator first, so a second call of this method discards
            // every earlier registration, including the other mode's managers and transceivers.
            RegisterManagers();

            // Only the database, licence and CLIQ API managers and the transceivers differ between
            // the modes; services and actions are the same classes in both.
            if (demoMode)
            {
                RegisterDemoModeManagers();
                RegisterDemoModeTransceivers();
            }
            else
            {
                RegisterNormalModeManagers();
                RegisterNormalModeTransceivers();
            }

            // Services are registered only once the mode's transceivers are in the locator.
            RegisterServices();

            // Available languages are loaded and the default one is activated after the services
            // are registered and before any actions exist.
            ILanguageManager languageManager = ServiceLocator.Current.GetService<ILanguageManager>();

            languageManager.LoadAvailableLanguages();
            languageManager.ActivateDefaultLanguage();
            // The columns service is initialized here, after it and the mode's transceivers are
            // registered.
            ServiceLocator.Current.GetService<IColumnsService>().Initialize();

            // Actions come last and are new instances on each pass, so services they cache lazily,
            // as OverdueEmployeesNotificationsActions does, come from the registration in force
            // when they are first used.
            RegisterActions();
        }

        /// <summary>
        /// Chooses the login mode: the normal mode needs the licence that its licence manager
        /// finds; without it the program runs in demo mode, on the demo data beside the program.
        /// </summary>
        /// <returns>If the licence manager of the mode chosen is ready</returns>
        public bool ChooseLoginMode()
        {
            // When called from Start, this is the normal-mode CLIQLicenseManager registered there.
            if (!ServiceLocator.Current.GetService<ICLIQLicenseManager>().IsLicenseFileFound())
            {
                // Re-registers everything for the demo mode, replacing the normal-mode licence,
                // database and CLIQ API managers and the transceivers.
                RegisterLoginMode(true);
                // The demo data are loaded right after the demo registration and before the
                // database is prepared; the path is the exe folder joined with DemoDataFileName.
                new FMBImporter().LoadDemoData(Path.Combine(ServiceLocator.Current.GetService<ILocationManager>().GetExeLocation(), DemoDataFileName), new ProtectedString(DemoDataPassword));
            }

            // The licence manager is looked up again instead of reusing the one from the check
            // above, so after a switch to demo mode the DemoLicenseManager loads the licence; its
            // result is what the method returns.
            return ServiceLocator.Current.GetService<ICLIQLicenseManager>().LoadLicense();
        }

        /// <summary>
        /// Prepares the database of the login mode; while the server does not answer, asks for
        /// the connection settings and tries them.
        /// </summary>
        /// <returns>If the database is ready</returns>
        public bool ConnectDatabase()
        {
            // PrepareDatabase returns false only when the server does not answer; each pass of the
            // loop retries it with the settings given last.
            while (!PrepareDatabase())
            {
                // A null result ends the method with false; any other result is set on the
                // concrete DatabaseManager, which the normal mode registers, and the loop tries
                // again.
                DatabaseConnectionInformation databaseConnectionInformation = ServiceLocator.Current.GetService<IDatabaseActions>().ShowDatabaseConnectionSettings();

                if (databaseConnectionInformation == null)
                {
                    return false;
                }

                ((DatabaseManager)ServiceLocator.Current.GetService<IDatabaseManager>()).DatabaseConnectionInformation = databaseConnectionInformation;
            }

            return true;
        }

        /// <summary>
        /// Logs in: where the database holds no system yet, first lets the user migrate, import
        /// or restore one.
        /// </summary>
        /// <returns>If the login is valid</returns>
        public bool Login()
        {
            // The same authentication actions handle both the first login and the regular one.
            IAuthenticationActions authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();

            // A database with no systems first goes through the first-login flow; if that flow
            // does not complete OK, the step fails without HandleLogin being called.
            if (ServiceLocator.Current.GetService<ISystemsService>().GetSystems().Count == 0
                && !authenticationActions.HandleFirstLogin().CompletedOK)
            {
                return false;
            }

            // Any login result other than NotValid counts as success.
            return authenticationActions.HandleLogin() != LoginModeResult.NotValid;
        }

        /// <summary>
        /// Registers the managers that both login modes share, in place of any registered before.
        /// </summary>
        public void RegisterManagers()
        {
            // Because of this Clear, every registration pass must register managers, mode parts,
            // services and actions again in full.
            ServiceLocator.Current.Clear();

            ServiceLocator.Current.RegisterService<ILogManager>(new LogManager());
            ServiceLocator.Current.RegisterService<ILocationManager>(new LocationManager());
            ServiceLocator.Current.RegisterService<ILanguageManager>(new LanguageManager());
            ServiceLocator.Current.RegisterService<IMessageManager>(new MessageManager());
            // The termination handler is subscribed on the message manager just registered, so
            // each pass subscribes it again on its new instance; without it a
            // RequestTerminateApplicationMessage would not end the program.
            ServiceLocator.Current.GetService<IMessageManager>().Subscribe<RequestTerminateApplicationMessage>(OnRequestTerminateApplication);
            ServiceLocator.Current.RegisterService<IMessageDialogManager>(new MessageDialogManager());
            ServiceLocator.Current.RegisterService<IParameterManager>(new ParameterManager());
            // This view manager shows the main window in ShowMainView and closes it in
            // ChangeSystem.
            ServiceLocator.Current.RegisterService<IViewManager>(new ViewManager());
            ServiceLocator.Current.RegisterService<IFragmentManager>(new FragmentManager());
            ServiceLocator.Current.RegisterService<IViewModelManager>(new ViewModelManager());
            // Shared by both modes and used by PrepareDatabase for the infrastructure check and
            // the updates.
            ServiceLocator.Current.RegisterService<IDBUpdatesManager>(new DBUpdatesManager());
            ServiceLocator.Current.RegisterService<IBackwardsStorageManager>(new BackwardsStorageManager());
            ServiceLocator.Current.RegisterService<ICKeySessionManager>(new CKeySessionManager());
            ServiceLocator.Current.RegisterService<IFileDialogManager>(new FileDialogManager());
            ServiceLocator.Current.RegisterService<IReportManager>(new ReportManager());
            // The notifications and archival managers registered here are started only in
            // ShowMainView.
            ServiceLocator.Current.RegisterService<INotificationsManager>(new NotificationsManager());
            ServiceLocator.Current.RegisterService<IArchivalManager>(new ArchivalManager());
            ServiceLocator.Current.RegisterService<IBrandingManager>(new BrandingManager());
        }

        /// <summary>
        /// Prepares the database of the login mode registered: checks the server and the database,
        /// creates what is missing and applies the pending DB updates, each reported with a
        /// DBUpdateAppliedMessage and all with a DBUpdatesDoneMessage.
        /// </summary>
        /// <returns>If the server answers</returns>
        public bool PrepareDatabase()
        {
            // Both managers come from the locator, so the database manager is the one of whichever
            // login mode was registered last.
            IDatabaseManager databaseManager = ServiceLocator.Current.GetService<IDatabaseManager>();
            IDBUpdatesManager dbUpdatesManager = ServiceLocator.Current.GetService<IDBUpdatesManager>();

            // A missing server is the only failure reported; ConnectDatabase then asks for other
            // connection settings.
            if (!databaseManager.ExistsServer())
            {
                return false;
            }

            // The database is created before its infrastructure is checked, so the check and the
            // updates below run against an existing database.
            if (!databaseManager.ExistsDatabase())
            {
                databaseManager.CreateDatabase();
            }

            // Infrastructure is generated only when the check fails, so on a prepared database
            // this step does nothing.
            if (!dbUpdatesManager.CheckInfrastructure())
            {
                dbUpdatesManager.GenerateInfrastructure();
            }

            // The update list from LoadDBUpdatesInformation is handed to ApplyDBUpdates on every
            // preparation, not only when the database was just created.
            dbUpdatesManager.ApplyDBUpdates(dbUpdatesManager.LoadDBUpdatesInformation(), false);

            return true;
        }

        /// <summary>
        /// Registers the managers of the normal mode, on SQL Server.
        /// </summary>
        public void RegisterNormalModeManagers()
        {
            // This is the concrete DatabaseManager on which ConnectDatabase sets new connection
            // information.
            ServiceLocator.Current.RegisterService<IDatabaseManager>(new DatabaseManager());
            // ChooseLoginMode asks this licence manager whether a licence file is found.
            ServiceLocator.Current.RegisterService<ICLIQLicenseManager>(new CLIQLicenseManager());
            ServiceLocator.Current.RegisterService<ICLIQAPISettings>(new CLIQAPISettings());
            // Only the normal mode registers ICLIQAPIComPort; the demo list registers a demo
            // ICLIQAPIAuthentication in its place, and this list registers no
            // ICLIQAPIAuthentication.
            ServiceLocator.Current.RegisterService<ICLIQAPIComPort>(new CLIQAPIComPort());
            ServiceLocator.Current.RegisterService<ICLIQAPIDatabaseEncryption>(new CLIQAPIDatabaseEncryption());
            ServiceLocator.Current.RegisterService<ICLIQAPILocalPD>(new CLIQAPILocalPD());
            ServiceLocator.Current.RegisterService<ICLIQAPISoftware>(new CLIQAPISoftware());
            ServiceLocator.Current.RegisterService<ICLIQAPISystems>(new CLIQAPISystems());
            ServiceLocator.Current.RegisterService<ICLIQAPISystemKeys>(new CLIQAPISystemKeys());
            ServiceLocator.Current.RegisterService<ICLIQAPIGroups>(new CLIQAPIGroups());
            ServiceLocator.Current.RegisterService<ICLIQAPITime>(new CLIQAPITime());
            ServiceLocator.Current.RegisterService<ICLIQAPIAuditTrails>(new CLIQAPIAuditTrails());
            ServiceLocator.Current.RegisterService<ICLIQAPIRemotePD>(new CLIQAPIRemotePD());
            ServiceLocator.Current.RegisterService<ICLIQAPIInformation>(new CLIQAPIInformation());
            ServiceLocator.Current.RegisterService<ICLIQAPICKeyTasks>(new CLIQAPICKeyTasks());
            ServiceLocator.Current.RegisterService<ICLIQAPIAccesses>(new CLIQAPIAccesses());
            // ICLIQAPI is registered after all the part interfaces above.
            ServiceLocator.Current.RegisterService<ICLIQAPI>(new CLIQAPI());
        }

        /// <summary>
        /// Registers the managers of the demo mode.
        /// </summary>
        public void RegisterDemoModeManagers()
        {
            // DatabaseDemoManager takes the IDatabaseManager slot, so PrepareDatabase runs its
            // server and database checks against it.
            ServiceLocator.Current.RegisterService<IDatabaseManager>(new DatabaseDemoManager());
            // ChooseLoginMode's final LoadLicense call reaches this manager in demo mode.
            ServiceLocator.Current.RegisterService<ICLIQLicenseManager>(new DemoLicenseManager());
            ServiceLocator.Current.RegisterService<ICLIQAPISettings>(new CLIQAPISettings());
            // CLIQAPIAuthenticationDemo is the only demo class among the CLIQ API parts; the other
            // parts are the same classes as in the normal mode.
            ServiceLocator.Current.RegisterService<ICLIQAPIAuthentication>(new CLIQAPIAuthenticationDemo());
            ServiceLocator.Current.RegisterService<ICLIQAPIDatabaseEncryption>(new CLIQAPIDatabaseEncryption());
            ServiceLocator.Current.RegisterService<ICLIQAPILocalPD>(new CLIQAPILocalPD());
            ServiceLocator.Current.RegisterService<ICLIQAPISoftware>(new CLIQAPISoftware());
            ServiceLocator.Current.RegisterService<ICLIQAPISystems>(new CLIQAPISystems());
            ServiceLocator.Current.RegisterService<ICLIQAPISystemKeys>(new CLIQAPISystemKeys());
            ServiceLocator.Current.RegisterService<ICLIQAPIGroups>(new CLIQAPIGroups());
            ServiceLocator.Current.RegisterService<ICLIQAPITime>(new CLIQAPITime());
            ServiceLocator.Current.RegisterService<ICLIQAPIAuditTrails>(new CLIQAPIAuditTrails());
            ServiceLocator.Current.RegisterService<ICLIQAPIRemotePD>(new CLIQAPIRemotePD());
            ServiceLocator.Current.RegisterService<ICLIQAPIInformation>(new CLIQAPIInformation());
            ServiceLocator.Current.RegisterService<ICLIQAPICKeyTasks>(new CLIQAPICKeyTasks());
            ServiceLocator.Current.RegisterService<ICLIQAPIAccesses>(new CLIQAPIAccesses());
            ServiceLocator.Current.RegisterService<ICLIQAPI>(new CLIQAPI());
        }

        /// <summary>
        /// Registers the transceivers of the normal mode, on the database.
        /// </summary>
        public void RegisterNormalModeTransceivers()
        {
            // The transceivers without a demo version go in first; both transceiver lists then
            // register the same interfaces in the same order, so services find every interface
            // whichever mode is active.
            RegisterDatabaseTransceivers();
            ServiceLocator.Current.RegisterService<IAuditTrailCylindersTransceiver>(new AuditTrailCylindersTransceiver());
            ServiceLocator.Current.RegisterService<IAuditTrailKeysTransceiver>(new AuditTrailKeysTransceiver());
            ServiceLocator.Current.RegisterService<IBackupReminderNotificationsTransceiver>(new BackupReminderNotificationsTransceiver());
            ServiceLocator.Current.RegisterService<ICKeysTransceiver>(new CKeysTransceiver());
            ServiceLocator.Current.RegisterService<IConfigurationTransceiver>(new ConfigurationTransceiver());
            ServiceLocator.Current.RegisterService<IEventsTransceiver>(new EventsTransceiver());
            ServiceLocator.Current.RegisterService<IHandOutInTextTemplatesTransceiver>(new HandOutInTextTemplatesTransceiver());
            ServiceLocator.Current.RegisterService<ISystemsTransceiver>(new SystemsTransceiver());
            ServiceLocator.Current.RegisterService<IUsersTransceiver>(new UsersTransceiver());
            ServiceLocator.Current.RegisterService<IUserConfigurationTransceiver>(new UserConfigurationTransceiver());
            ServiceLocator.Current.RegisterService<ISystemCountersTransceiver>(new SystemCountersTransceiver());
            ServiceLocator.Current.RegisterService<ICountersTransceiver>(new CountersTransceiver());
            ServiceLocator.Current.RegisterService<IPersonsTransceiver>(new PersonsTransceiver());
            ServiceLocator.Current.RegisterService<IKeyLinesTransceiver>(new KeyLinesTransceiver());
            ServiceLocator.Current.RegisterService<IMechanicalKeysTransceiver>(new MechanicalKeysTransceiver());
            ServiceLocator.Current.RegisterService<IKeyGroupsTransceiver>(new KeyGroupsTransceiver());
            ServiceLocator.Current.RegisterService<IElectronicKeysTransceiver>(new ElectronicKeysTransceiver());
            ServiceLocator.Current.RegisterService<IHandOutsTransceiver>(new HandOutsTransceiver());
            ServiceLocator.Current.RegisterService<IHandInsTransceiver>(new HandInsTransceiver());
            ServiceLocator.Current.RegisterService<ICylindersTransceiver>(new CylindersTransceiver());
            ServiceLocator.Current.RegisterService<ICylinderGroupsTransceiver>(new CylinderGroupsTransceiver());
            ServiceLocator.Current.RegisterService<IAccessesTransceiver>(new AccessesTransceiver());
            ServiceLocator.Current.RegisterService<IScheduleTemplatesTransceiver>(new ScheduleTemplatesTransceiver());
            ServiceLocator.Current.RegisterService<IRemotePDsTransceiver>(new RemotePDsTransceiver());
            ServiceLocator.Current.RegisterService<IControllersTransceiver>(new ControllersTransceiver());
            ServiceLocator.Current.RegisterService<ICLIQAPITransceiver>(new CLIQAPITransceiver());
            ServiceLocator.Current.RegisterService<IJobsTransceiver>(new JobsTransceiver());
            ServiceLocator.Current.RegisterService<ICKeyTasksTransceiver>(new CKeyTasksTransceiver());
        }

        /// <summary>
        /// Registers the transceivers of the demo mode: the demo transceivers where the program has
        /// one, and the database transceivers, on the demo database, for the rest.
        /// </summary>
        public void RegisterDemoModeTransceivers()
        {
            // Same shared transceivers as the normal mode, followed by a demo class for each
            // interface that the normal list registers.
            RegisterDatabaseTransceivers();
            ServiceLocator.Current.RegisterService<IAuditTrailCylindersTransceiver>(new AuditTrailCylindersDemoTransceiver());
            ServiceLocator.Current.RegisterService<IAuditTrailKeysTransceiver>(new AuditTrailKeysDemoTransceiver());
            ServiceLocator.Current.RegisterService<IBackupReminderNotificationsTransceiver>(new BackupReminderNotificationsDemoTransceiver());
            ServiceLocator.Current.RegisterService<ICKeysTransceiver>(new CKeysDemoTransceiver());
            ServiceLocator.Current.RegisterService<IConfigurationTransceiver>(new ConfigurationDemoTransceiver());
            ServiceLocator.Current.RegisterService<IEventsTransceiver>(new EventsDemoTransceiver());
            ServiceLocator.Current.RegisterService<IHandOutInTextTemplatesTransceiver>(new HandOutInTextTemplatesDemoTransceiver());
            ServiceLocator.Current.RegisterService<ISystemsTransceiver>(new SystemsDemoTransceiver());
            ServiceLocator.Current.RegisterService<IUsersTransceiver>(new UsersDemoTransceiver());
            ServiceLocator.Current.RegisterService<IUserConfigurationTransceiver>(new UserConfigurationDemoTransceiver());
            ServiceLocator.Current.RegisterService<ISystemCountersTransceiver>(new SystemCountersDemoTransceiver());
            ServiceLocator.Current.RegisterService<ICountersTransceiver>(new CountersDemoTransceiver());
            ServiceLocator.Current.RegisterService<IPersonsTransceiver>(new PersonsDemoTransceiver());
            ServiceLocator.Current.RegisterService<IKeyLinesTransceiver>(new KeyLinesDemoTransceiver());
            ServiceLocator.Current.RegisterService<IMechanicalKeysTransceiver>(new MechanicalKeysDemoTransceiver());
            ServiceLocator.Current.RegisterService<IKeyGroupsTransceiver>(new KeyGroupsDemoTransceiver());
            ServiceLocator.Current.RegisterService<IElectronicKeysTransceiver>(new ElectronicKeysDemoTransceiver());
            ServiceLocator.Current.RegisterService<IHandOutsTransceiver>(new HandOutsDemoTransceiver());
            ServiceLocator.Current.RegisterService<IHandInsTransceiver>(new HandInsDemoTransceiver());
            ServiceLocator.Current.RegisterService<ICylindersTransceiver>(new CylindersDemoTransceiver());
            ServiceLocator.Current.RegisterService<ICylinderGroupsTransceiver>(new CylinderGroupsDemoTransceiver());
            ServiceLocator.Current.RegisterService<IAccessesTransceiver>(new AccessesDemoTransceiver());
            ServiceLocator.Current.RegisterService<IScheduleTemplatesTransceiver>(new ScheduleTemplatesDemoTransceiver());
            ServiceLocator.Current.RegisterService<IRemotePDsTransceiver>(new RemotePDsDemoTransceiver());
            ServiceLocator.Current.RegisterService<IControllersTransceiver>(new ControllersDemoTransceiver());
            ServiceLocator.Current.RegisterService<ICLIQAPITransceiver>(new CLIQAPIDemoTransceiver());
            ServiceLocator.Current.RegisterService<IJobsTransceiver>(new JobsDemoTransceiver());
            ServiceLocator.Current.RegisterService<ICKeyTasksTransceiver>(new CKeyTasksDemoTransceiver());
        }

        /// <summary>
        /// Registers the data services, which both login modes share; they reach the mode's
        /// transceivers through the service locator.
        /// </summary>
        public void RegisterServices()
        {
            // Each service is a single instance built with no arguments and shared through the
            // locator until the next registration pass clears it.
            ServiceLocator.Current.RegisterService<ISystemsService>(new SystemsService());
            ServiceLocator.Current.RegisterService<IPersonsService>(new PersonsService());
            // OverdueEmployeesNotificationsActions lists the employees of the current system
            // through this service.
            ServiceLocator.Current.RegisterService<IEmployeesService>(new EmployeesService());
            ServiceLocator.Current.RegisterService<IVisitorsService>(new VisitorsService());
            ServiceLocator.Current.RegisterService<ISystemCountersService>(new SystemCountersService());
            ServiceLocator.Current.RegisterService<ICountersService>(new CountersService());
            ServiceLocator.Current.RegisterService<IScheduleTemplatesService>(new ScheduleTemplatesService());
            // RegisterLoginMode calls Initialize on this columns service once all services are
            // registered.
            ServiceLocator.Current.RegisterService<IColumnsService>(new ColumnsService());
            // Supplies the NotifyOverdueEmployees switch, which the overdue-employee actions read
            // on each call.
            ServiceLocator.Current.RegisterService<IConfigurationService>(new ConfigurationService());
            ServiceLocator.Current.RegisterService<IUserConfigurationService>(new UserConfigurationService());
            ServiceLocator.Current.RegisterService<IHandOutsService>(new HandOutsService());
            ServiceLocator.Current.RegisterService<IHandOutInTextTemplatesService>(new HandOutInTextTemplatesService());
            ServiceLocator.Current.RegisterService<IHandInsService>(new HandInsService());
            ServiceLocator.Current.RegisterService<IUsersService>(new UsersService());
            ServiceLocator.Current.RegisterService<ICKeysService>(new CKeysService());
            ServiceLocator.Current.RegisterService<IAccessesService>(new AccessesService());
            ServiceLocator.Current.RegisterService<ICylindersService>(new CylindersService());
            ServiceLocator.Current.RegisterService<ICylinderGroupsService>(new CylinderGroupsService());
            ServiceLocator.Current.RegisterService<ICylinderListService>(new CylinderListService());
            ServiceLocator.Current.RegisterService<ICylinderListLockchartService>(new CylinderListLockchartService());
            ServiceLocator.Current.RegisterService<IEncryptedFirmwaresService>(new EncryptedFirmwaresService());
            ServiceLocator.Current.RegisterService<ICylinderFirmwareUpgradeSessionsService>(new CylinderFirmwareUpgradeSessionsService());
            ServiceLocator.Current.RegisterService<ICylinderFirmwareUpgradeSessionItemsService>(new CylinderFirmwareUpgradeSessionItemsService());
            ServiceLocator.Current.RegisterService<IRemotePDsService>(new RemotePDsService());
            ServiceLocator.Current.RegisterService<IControllersService>(new ControllersService());
            ServiceLocator.Current.RegisterService<IBackupReminderNotificationsService>(new BackupReminderNotificationsService());
            ServiceLocator.Current.RegisterService<IControllerTaskReceivedNotificationsService>(new ControllerTaskReceivedNotificationsService());
            ServiceLocator.Current.RegisterService<IRevalidatedKeysNotificationsService>(new RevalidatedKeysNotificationsService());
            // Holds the overdue-employee notices that OverdueEmployeesNotificationsActions looks
            // up, creates and deletes.
            ServiceLocator.Current.RegisterService<IOverdueEmployeesNotificationsService>(new OverdueEmployeesNotificationsService());
            ServiceLocator.Current.RegisterService<IOverdueVisitorsNotificationsService>(new OverdueVisitorsNotificationsService());
            ServiceLocator.Current.RegisterService<IKeyGroupsService>(new KeyGroupsService());
            ServiceLocator.Current.RegisterService<IElectronicKeysService>(new ElectronicKeysService());
            ServiceLocator.Current.RegisterService<IKeyLinesService>(new KeyLinesService());
            ServiceLocator.Current.RegisterService<IMechanicalKeysService>(new MechanicalKeysService());
            ServiceLocator.Current.RegisterService<IKeysInPossessionListService>(new KeysInPossessionListService());
            ServiceLocator.Current.RegisterService<IRemoteListService>(new RemoteListService());
            ServiceLocator.Current.RegisterService<IOverdueKeysNotificationsService>(new OverdueKeysNotificationsService());
            ServiceLocator.Current.RegisterService<ICylinderJobsService>(new CylinderJobsService());
            ServiceLocator.Current.RegisterService<IDynamicKeyJobsService>(new DynamicKeyJobsService());
            ServiceLocator.Current.RegisterService<ICKeyTasksService>(new CKeyTasksService());
            ServiceLocator.Current.RegisterService<IAuditTrailCylindersService>(new AuditTrailCylindersService());
            ServiceLocator.Current.RegisterService<IAuditTrailKeysService>(new AuditTrailKeysService());
            ServiceLocator.Current.RegisterService<IEventsAccessChangeService>(new EventsAccessChangeService());
            ServiceLocator.Current.RegisterService<IEventsStatusChangeService>(new EventsStatusChangeService());
            ServiceLocator.Current.RegisterService<IEventsImportCreationService>(new EventsImportCreationService());
            ServiceLocator.Current.RegisterService<IKeyListService>(new KeyListService());
            ServiceLocator.Current.RegisterService<IKeyListLockchartService>(new KeyListLockchartService());
            ServiceLocator.Current.RegisterService<IKeyListHandInService>(new KeyListHandInService());
            ServiceLocator.Current.RegisterService<IKeyListBrokenLostService>(new KeyListBrokenLostService());
        }

        /// <summary>
        /// Registers the actions, which both login modes share.
        /// </summary>
        public void RegisterActions()
        {
            // The splash actions are the first actions Start uses.
            ServiceLocator.Current.RegisterService<ISplashActions>(new SplashActions());
            ServiceLocator.Current.RegisterService<IProgressViewActions>(new ProgressViewActions());
            ServiceLocator.Current.RegisterService<IConfirmationActions>(new ConfirmationActions());
            ServiceLocator.Current.RegisterService<IPasswordActions>(new PasswordActions());
            ServiceLocator.Current.RegisterService<IHandOutInTextTemplatesActions>(new HandOutInTextTemplatesActions());
            ServiceLocator.Current.RegisterService<IBackupRemindersNotificationsActions>(new BackupRemindersNotificationsActions());
            ServiceLocator.Current.RegisterService<IBackupActions>(new BackupActions());
            ServiceLocator.Current.RegisterService<IConfigurationActions>(new ConfigurationActions());
            ServiceLocator.Current.RegisterService<IDemoActions>(new DemoActions());
            ServiceLocator.Current.RegisterService<IEventActions>(new EventActions());
            ServiceLocator.Current.RegisterService<IJobsInControllerNotificationActions>(new JobsInControllerNotificationsActions());
            ServiceLocator.Current.RegisterService<ILicenseActions>(new LicenseActions());
            ServiceLocator.Current.RegisterService<ILocalPDActions>(new LocalPDActions());
            ServiceLocator.Current.RegisterService<IOverdueVisitorsNotificationsActions>(new OverdueVisitorsNotificationsActions());
            ServiceLocator.Current.RegisterService<IOverdueKeysNotificationsActions>(new OverdueKeysNotificationsActions());
            ServiceLocator.Current.RegisterService<IStatusChangedActions>(new StatusChangedActions());
            ServiceLocator.Current.RegisterService<IUserConfigurationActions>(new UserConfigurationActions());
            ServiceLocator.Current.RegisterService<IFirmwareActions>(new FirmwareActions());
            ServiceLocator.Current.RegisterService<IColumnsActions>(new ColumnsActions());
            ServiceLocator.Current.RegisterService<IScheduleTemplatesActions>(new ScheduleTemplatesActions());
            ServiceLocator.Current.RegisterService<ICylinderActions>(new CylinderActions());
            ServiceLocator.Current.RegisterService<ICylinderGroupActions>(new CylinderGroupActions());
            ServiceLocator.Current.RegisterService<IKeyGroupActions>(new KeyGroupActions());
            ServiceLocator.Current.RegisterService<IKeyLineActions>(new KeyLineActions());
            ServiceLocator.Current.RegisterService<IMechanicalKeyActions>(new MechanicalKeyActions());
            ServiceLocator.Current.RegisterService<ILockchartActions>(new LockchartActions());
            // ConnectDatabase shows its connection settings dialog through these database actions.
            ServiceLocator.Current.RegisterService<IDatabaseActions>(new DatabaseActions());
            ServiceLocator.Current.RegisterService<ICLIQAPIActions>(new CLIQAPIActions());
            ServiceLocator.Current.RegisterService<IPersonActions>(new PersonActions());
            ServiceLocator.Current.RegisterService<IEmployeeActions>(new EmployeeActions());
            ServiceLocator.Current.RegisterService<IVisitorActions>(new VisitorActions());
            // This instance caches its services on first use, so it is rebuilt on every
            // registration pass along with the other actions.
            ServiceLocator.Current.RegisterService<IOverdueEmployeesNotificationsActions>(new OverdueEmployeesNotificationsActions());
            ServiceLocator.Current.RegisterService<ICKeyActions>(new CKeyActions());
            ServiceLocator.Current.RegisterService<ISystemsActions>(new SystemsActions());
            ServiceLocator.Current.RegisterService<IMigrationImportRestoreActions>(new MigrationImportRestoreActions());
            ServiceLocator.Current.RegisterService<IUserActions>(new UserActions());
            ServiceLocator.Current.RegisterService<IAuthenticationActions>(new AuthenticationActions());
            ServiceLocator.Current.RegisterService<IUserRightsActions>(new UserRightsActions());
            ServiceLocator.Current.RegisterService<IJobActions>(new JobActions());
            ServiceLocator.Current.RegisterService<IHandInActions>(new HandInActions());
            ServiceLocator.Current.RegisterService<IElectronicKeyActions>(new ElectronicKeyActions());
            ServiceLocator.Current.RegisterService<IRemotePDActions>(new RemotePDActions());
            ServiceLocator.Current.RegisterService<IControllerActions>(new ControllerActions());
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Starts the notification and archival checks of the system logged in and shows the main
        /// window; the program ends when it closes.
        /// </summary>
        /// <summary>
        /// Ends the program where a job asks for it.
        /// </summary>
        private void OnRequestTerminateApplication(RequestTerminateApplicationMessage message)
        {
            // Shutdown is called directly, so it ends the program whatever shutdown mode is in
            // force; the handler is subscribed in RegisterManagers.
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Starts the notifications and archival managers and makes the view shown under MainViewID
        /// the application's main window.
        /// </summary>
        private void ShowMainView()
        {
            ServiceLocator.Current.GetService<INotificationsManager>().Start();
            ServiceLocator.Current.GetService<IArchivalManager>().Start();
            Application.Current.MainWindow = ServiceLocator.Current.GetService<IViewManager>().ShowView<ViewMain>(MainViewID);
            // Switching to OnMainWindowClose only after MainWindow is set makes closing the main
            // window end the program, while the windows shown before it could close without doing
            // so.
            Application.Current.ShutdownMode = ShutdownMode.OnMainWindowClose;
        }

        /// <summary>
        /// Registers the database transceivers that have no demo version; both login modes use them.
        /// </summary>
        private void RegisterDatabaseTransceivers()
        {
            // These ten interfaces get their database transceiver in the demo mode as well.
            ServiceLocator.Current.RegisterService<ICLIQSecInfoTransceiver>(new CLIQSecInfoTransceiver());
            ServiceLocator.Current.RegisterService<IColumnsTransceiver>(new ColumnsTransceiver());
            ServiceLocator.Current.RegisterService<IControllerTaskReceivedNotificationsTransceiver>(new ControllerTaskReceivedNotificationsTransceiver());
            ServiceLocator.Current.RegisterService<ICylinderFirmwareUpgradeSessionItemsTransceiver>(new CylinderFirmwareUpgradeSessionItemsTransceiver());
            ServiceLocator.Current.RegisterService<ICylinderFirmwareUpgradeSessionsTransceiver>(new CylinderFirmwareUpgradeSessionsTransceiver());
            ServiceLocator.Current.RegisterService<IEncryptedFirmwaresTransceiver>(new EncryptedFirmwaresTransceiver());
            ServiceLocator.Current.RegisterService<IOverdueEmployeesNotificationsTransceiver>(new OverdueEmployeesNotificationsTransceiver());
            ServiceLocator.Current.RegisterService<IOverdueKeysNotificationsTransceiver>(new OverdueKeysNotificationsTransceiver());
            ServiceLocator.Current.RegisterService<IOverdueVisitorsNotificationsTransceiver>(new OverdueVisitorsNotificationsTransceiver());
            ServiceLocator.Current.RegisterService<IRevalidatedKeysNotificationsTransceiver>(new RevalidatedKeysNotificationsTransceiver());
        }
        #endregion
    }
}
