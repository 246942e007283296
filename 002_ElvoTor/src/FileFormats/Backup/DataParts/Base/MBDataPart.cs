/*
 * Gives backup data-part classes one shared place to reach the program's database manager,
 * transceivers and services, without passing them in through a constructor. Each protected
 * property looks up its dependency only when it is first read. It asks ServiceLocator.Current for
 * the interface, stores the result in a private static field, and returns that cached object on
 * every later read. Because the fields are static, one resolved instance is shared by every
 * MBDataPart object and every subclass object for the rest of the process. The locator must
 * therefore be set up before any data part reads a property. The class holds no per-instance state
 * and defines no methods of its own.
 */
#region Using Directives

using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Hexadecimal;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers;

#endregion

namespace ElvoTor.FileFormats.Backup.DataParts.Base
{
	/// <summary>
	/// Base type for the backup data parts. Its dependencies are reachable only through protected
	/// properties, so only derived classes can use them, and it adds no behaviour beyond looking up
	/// and caching them.
	/// </summary>
	public class MBDataPart
	{
		#region Properties

		#region Protected

		/// <summary>
		/// Unlike every other property, this one does not go through the service locator. The first
		/// read constructs a HexadecimalUtils with new and keeps it in the static field, so all
		/// data parts share that one object.
		/// </summary>
		protected HexadecimalUtils HexadecimalUtils => _hexadecimalUtils ?? (_hexadecimalUtils = new HexadecimalUtils());

        /// <summary>
        /// Every locator-backed property below follows this pattern: `field ?? (field = lookup)`
        /// returns the cached field when it is non-null, and otherwise performs the lookup, assigns
        /// the result and yields it. If GetService returns null, the field stays null and the next
        /// read queries the locator again instead of caching the miss. Once a non-null instance is
        /// cached, later changes to the locator's registrations are not seen by any data part.
        /// </summary>
        protected IDatabaseManager DatabaseManager => _databaseManager ?? (_databaseManager = ServiceLocator.Current.GetService<IDatabaseManager>());
		/// <summary>
		/// Transceivers for configuration, counters, hand-out/in text templates and systems. Each
		/// is resolved by its interface type, so whatever implementation the locator holds for that
		/// interface at first read is the one every data part gets.
		/// </summary>
		protected IConfigurationTransceiver ConfigurationTransceiver => _configurationTransceiver ?? (_configurationTransceiver = ServiceLocator.Current.GetService<IConfigurationTransceiver>());
		protected ICountersTransceiver CountersTransceiver => _countersTransceiver ?? (_countersTransceiver = ServiceLocator.Current.GetService<ICountersTransceiver>());
		protected IHandOutInTextTemplatesTransceiver HandOutInTextTemplatesTransceiver => _handOutInTextTemplatesTransceiver ?? (_handOutInTextTemplatesTransceiver = ServiceLocator.Current.GetService<IHandOutInTextTemplatesTransceiver>());
		protected ISystemsTransceiver SystemsTransceiver => _systemsTransceiver ?? (_systemsTransceiver = ServiceLocator.Current.GetService<ISystemsTransceiver>());
		
		/// <summary>
		/// The user-related group mixes a transceiver and a service. IUsersTransceiver and
		/// IUsersService each have their own static field and their own lookup, and nothing here
		/// ties one to the other.
		/// </summary>
		protected IUsersTransceiver UsersTransceiver => _usersTransceiver ?? (_usersTransceiver = ServiceLocator.Current.GetService<IUsersTransceiver>());
		protected IUsersService UsersService => _usersService ?? (_usersService = ServiceLocator.Current.GetService<IUsersService>());
		protected IUserConfigurationTransceiver UserConfigurationTransceiver => _userConfigurationTransceiver ?? (_userConfigurationTransceiver = ServiceLocator.Current.GetService<IUserConfigurationTransceiver>());
		protected IPersonsTransceiver PersonsTransceiver => _personsTransceiver ?? (_personsTransceiver = ServiceLocator.Current.GetService<IPersonsTransceiver>());
		protected ICKeysTransceiver CKeysTransceiver => _cKeysTransceiver ?? (_cKeysTransceiver = ServiceLocator.Current.GetService<ICKeysTransceiver>());
		protected IKeyLinesTransceiver KeyLinesTransceiver => _keyLinesTransceiver ?? (_keyLinesTransceiver = ServiceLocator.Current.GetService<IKeyLinesTransceiver>());
		protected IMechanicalKeysTransceiver MechanicalKeysTransceiver => _mechanicalKeysTransceiver ?? (_mechanicalKeysTransceiver = ServiceLocator.Current.GetService<IMechanicalKeysTransceiver>());
		protected IKeyGroupsTransceiver KeyGroupsTransceiver => _keyGroupsTransceiver ?? (_keyGroupsTransceiver = ServiceLocator.Current.GetService<IKeyGroupsTransceiver>());
		protected IElectronicKeysTransceiver ElectronicKeysTransceiver => _electronicKeysTransceiver ?? (_electronicKeysTransceiver = ServiceLocator.Current.GetService<IElectronicKeysTransceiver>());
		protected IHandOutsTransceiver HandOutsTransceiver => _handOutsTransceiver ?? (_handOutsTransceiver = ServiceLocator.Current.GetService<IHandOutsTransceiver>());
		protected IHandInsTransceiver HandInsTransceiver => _handInsTransceiver ?? (_handInsTransceiver = ServiceLocator.Current.GetService<IHandInsTransceiver>());

        /// <summary>
        /// Property names and backing fields do not follow one scheme here.
        /// OverdueKeyNotificationsTransceiver is backed by _overdueKeyNotificationsTransceiver,
        /// while OverdueEmployeeNotificationsTransceiver and OverdueVisitorNotificationsTransceiver
        /// are backed by the plural _overdueEmployeesNotificationsTransceiver and
        /// _overdueVisitorsNotificationsTransceiver. Trace a cache by its field name, not by
        /// guessing from the property.
        /// </summary>
        protected IOverdueKeysNotificationsTransceiver OverdueKeyNotificationsTransceiver => _overdueKeyNotificationsTransceiver ?? (_overdueKeyNotificationsTransceiver = ServiceLocator.Current.GetService<IOverdueKeysNotificationsTransceiver>());
        protected IOverdueEmployeesNotificationsTransceiver OverdueEmployeeNotificationsTransceiver => _overdueEmployeesNotificationsTransceiver ?? (_overdueEmployeesNotificationsTransceiver = ServiceLocator.Current.GetService<IOverdueEmployeesNotificationsTransceiver>());
        protected IOverdueVisitorsNotificationsTransceiver OverdueVisitorNotificationsTransceiver => _overdueVisitorsNotificationsTransceiver ?? (_overdueVisitorsNotificationsTransceiver = ServiceLocator.Current.GetService<IOverdueVisitorsNotificationsTransceiver>());
        protected IBackupReminderNotificationsTransceiver BackupReminderNotificationsTransceiver => _backupReminderNotificationsTransceiver ?? (_backupReminderNotificationsTransceiver = ServiceLocator.Current.GetService<IBackupReminderNotificationsTransceiver>());

        /// <summary>
        /// Cylinder, cylinder-group, access, job and CKey-task transceivers. Like the rest, each is
        /// looked up only when a derived data part first reads it, so a part that never touches one
        /// never triggers its resolution.
        /// </summary>
        protected ICylindersTransceiver CylindersTransceiver => _cylindersTransceiver ?? (_cylindersTransceiver = ServiceLocator.Current.GetService<ICylindersTransceiver>());
		protected ICylinderGroupsTransceiver CylinderGroupsTransceiver => _cylinderGroupsTransceiver ?? (_cylinderGroupsTransceiver = ServiceLocator.Current.GetService<ICylinderGroupsTransceiver>());
		protected IAccessesTransceiver AccessesTransceiver => _accessesTransceiver ?? (_accessesTransceiver = ServiceLocator.Current.GetService<IAccessesTransceiver>());
		protected IJobsTransceiver JobsTransceiver => _jobsTransceiver ?? (_jobsTransceiver = ServiceLocator.Current.GetService<IJobsTransceiver>());
		protected ICKeyTasksTransceiver CKeyTasksTransceiver => _cKeyTasksTransceiver ?? (_cKeyTasksTransceiver = ServiceLocator.Current.GetService<ICKeyTasksTransceiver>());

		/// <summary>
		/// The two audit-trail transceivers, for cylinders and for keys, are separate interfaces
		/// with separate caches; reading one does not resolve the other.
		/// </summary>
		protected IAuditTrailCylindersTransceiver AuditTrailCylindersTransceiver => _auditTrailCylindersTransceiver ?? (_auditTrailCylindersTransceiver = ServiceLocator.Current.GetService<IAuditTrailCylindersTransceiver>());
		protected IAuditTrailKeysTransceiver AuditTrailKeysTransceiver => _auditTrailKeysTransceiver ?? (_auditTrailKeysTransceiver = ServiceLocator.Current.GetService<IAuditTrailKeysTransceiver>());

		protected ICLIQSecInfoTransceiver CLIQSecInfoTransceiver => _cliqSecInfoTransceiver ?? (_cliqSecInfoTransceiver = ServiceLocator.Current.GetService<ICLIQSecInfoTransceiver>());

		protected IColumnsTransceiver ColumnsTransceiver => _columnsTransceiver ?? (_columnsTransceiver = ServiceLocator.Current.GetService<IColumnsTransceiver>());

		/// <summary>
		/// System counters, schedule templates and events transceivers, each resolved and cached on
		/// its own first read.
		/// </summary>
		protected ISystemCountersTransceiver SystemCountersTransceiver => _systemCountersTransceiver ?? (_systemCountersTransceiver = ServiceLocator.Current.GetService<ISystemCountersTransceiver>());
		protected IScheduleTemplatesTransceiver ScheduleTemplatesTransceiver => _scheduleTemplatesTransceiver ?? (_scheduleTemplatesTransceiver = ServiceLocator.Current.GetService<IScheduleTemplatesTransceiver>());
		protected IEventsTransceiver EventsTransceiver => _eventsTransceiver ?? (_eventsTransceiver = ServiceLocator.Current.GetService<IEventsTransceiver>());

		/// <summary>
		/// SystemsService sits among the transceiver properties, but it resolves and caches exactly
		/// like the services further down. Where a property sits in the file has no effect on when
		/// it is resolved.
		/// </summary>
		protected ISystemsService SystemsService => _systemsService ?? (_systemsService = ServiceLocator.Current.GetService<ISystemsService>());

		/// <summary>
		/// Single remote-PD transceiver; its matching service, RemotePDsService, is resolved
		/// independently further down.
		/// </summary>
		protected IRemotePDsTransceiver RemotePDsTransceiver => _remotePDsTransceiver ?? (_remotePDsTransceiver = ServiceLocator.Current.GetService<IRemotePDsTransceiver>());

		/// <summary>
		/// The firmware group has three independent caches: encrypted firmwares, upgrade sessions
		/// and upgrade session items. Reading the session transceiver does not resolve the item
		/// transceiver, so each must be reached through its own property.
		/// </summary>
		protected IEncryptedFirmwaresTransceiver EncryptedFirmwaresTransceiver => _encryptedFirmwaresTransceiver ?? (_encryptedFirmwaresTransceiver = ServiceLocator.Current.GetService<IEncryptedFirmwaresTransceiver>());
		protected ICylinderFirmwareUpgradeSessionsTransceiver CylinderFirmwareUpgradeSessionsTransceiver => _cylinderFirmwareUpgradeSessionsTransceiver ?? (_cylinderFirmwareUpgradeSessionsTransceiver = ServiceLocator.Current.GetService<ICylinderFirmwareUpgradeSessionsTransceiver>());
		protected ICylinderFirmwareUpgradeSessionItemsTransceiver CylinderFirmwareUpgradeSessionItemsTransceiver => _cylinderFirmwareUpgradeSessionItemsTransceiver ?? (_cylinderFirmwareUpgradeSessionItemsTransceiver = ServiceLocator.Current.GetService<ICylinderFirmwareUpgradeSessionItemsTransceiver>());

		/// <summary>
		/// Service properties start here. Each service interface is looked up by itself,
		/// independently of any transceiver with a similar name, so the two are cached in different
		/// fields.
		/// </summary>
		protected IConfigurationService ConfigurationService => _configurationService ?? (_configurationService = ServiceLocator.Current.GetService<IConfigurationService>());
		protected ICountersService CountersService => _countersService ?? (_countersService = ServiceLocator.Current.GetService<ICountersService>());
		protected IColumnsService ColumnsService => _columnsService ?? (_columnsService = ServiceLocator.Current.GetService<IColumnsService>());
		protected IHandOutInTextTemplatesService HandOutInTextTemplatesService => _handOutInTextTemplatesService ?? (_handOutInTextTemplatesService = ServiceLocator.Current.GetService<IHandOutInTextTemplatesService>());
		protected ISystemCountersService SystemCountersService => _systemCountersService ?? (_systemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>());

		/// <summary>
		/// Key services for mechanical, electronic and CKey keys, plus hand-outs. Each is fetched
		/// from the locator on its own first read.
		/// </summary>
		protected IMechanicalKeysService MechanicalKeysService => _mechanicalKeysService ?? (_mechanicalKeysService = ServiceLocator.Current.GetService<IMechanicalKeysService>());
		protected IElectronicKeysService ElectronicKeysService => _electronicKeysService ?? (_electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>());
		protected ICKeysService CKeysService => _cKeysService ?? (_cKeysService = ServiceLocator.Current.GetService<ICKeysService>());
		protected IHandOutsService HandOutsService => _handOutsService ?? (_handOutsService = ServiceLocator.Current.GetService<IHandOutsService>());

		protected IPersonsService PersonsService => _personsService ?? (_personsService = ServiceLocator.Current.GetService<IPersonsService>());

        /// <summary>
        /// As with the transceivers, naming varies. OverdueKeyNotificationsService uses the
        /// singular "Key", while the employee and visitor services use plural property and field
        /// names. The backup-reminder service follows its transceiver's naming.
        /// </summary>
        protected IOverdueKeysNotificationsService OverdueKeyNotificationsService => _overdueKeyNotificationsService ?? (_overdueKeyNotificationsService = ServiceLocator.Current.GetService<IOverdueKeysNotificationsService>());
        protected IOverdueEmployeesNotificationsService OverdueEmployeesNotificationsService => _overdueEmployeesNotificationsService ?? (_overdueEmployeesNotificationsService = ServiceLocator.Current.GetService<IOverdueEmployeesNotificationsService>());
        protected IOverdueVisitorsNotificationsService OverdueVisitorsNotificationsService => _overdueVisitorsNotificationsService ?? (_overdueVisitorsNotificationsService = ServiceLocator.Current.GetService<IOverdueVisitorsNotificationsService>());
        protected IBackupReminderNotificationsService BackupReminderNotificationsService => _backupReminderNotificationsService ?? (_backupReminderNotificationsService = ServiceLocator.Current.GetService<IBackupReminderNotificationsService>());

        /// <summary>
        /// Key-line and key-group services resolve independently of KeyLinesTransceiver and
        /// KeyGroupsTransceiver above.
        /// </summary>
        protected IKeyLinesService KeyLinesService => _keyLinesService ?? (_keyLinesService = ServiceLocator.Current.GetService<IKeyLinesService>());
		protected IKeyGroupsService KeyGroupsService => _keyGroupsService ?? (_keyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>());

		protected ICylindersService CylindersService => _cylindersService ?? (_cylindersService = ServiceLocator.Current.GetService<ICylindersService>());
		protected ICylinderGroupsService CylinderGroupsService => _cylinderGroupsService ?? (_cylinderGroupsService = ServiceLocator.Current.GetService<ICylinderGroupsService>());
		protected IHandInsService HandInsService => _handInsService ?? (_handInsService = ServiceLocator.Current.GetService<IHandInsService>());
		protected IAccessesService AccessesService => _accessesService ?? (_accessesService = ServiceLocator.Current.GetService<IAccessesService>());
		/// <summary>
		/// Jobs are split here into two service interfaces, ICylinderJobsService and
		/// IDynamicKeyJobsService, each with its own cache. The transceiver side exposes only the
		/// single IJobsTransceiver.
		/// </summary>
		protected ICylinderJobsService CylinderJobsService => _cylinderJobsService ?? (_cylinderJobsService = ServiceLocator.Current.GetService<ICylinderJobsService>());
		protected IDynamicKeyJobsService DynamicKeyJobsService => _dynamicKeyJobsService ?? (_dynamicKeyJobsService = ServiceLocator.Current.GetService<IDynamicKeyJobsService>());
		/// <summary>
		/// The three events services (import creation, status change, access change) are distinct
		/// interfaces. A data part that needs more than one must read each property, and each read
		/// resolves and caches only that interface.
		/// </summary>
		protected IEventsImportCreationService EventsImportCreationService => _eventsImportCreationService ?? (_eventsImportCreationService = ServiceLocator.Current.GetService<IEventsImportCreationService>());
		protected IEventsStatusChangeService EventsStatusChangeService => _eventsStatusChangeService ?? (_eventsStatusChangeService = ServiceLocator.Current.GetService<IEventsStatusChangeService>());
		protected IEventsAccessChangeService EventsAccessChangeService => _eventsAccessChangeService ?? (_eventsAccessChangeService = ServiceLocator.Current.GetService<IEventsAccessChangeService>());
		protected ICKeyTasksService CKeyTasksService => _cKeyTasksService ?? (_cKeyTasksService = ServiceLocator.Current.GetService<ICKeyTasksService>());
		protected IRemotePDsService RemotePDsService => _remotePDsService ?? (_remotePDsService = ServiceLocator.Current.GetService<IRemotePDsService>());

		/// <summary>
		/// Audit-trail services for cylinders and keys, each paired by name with an audit-trail
		/// transceiver above but cached separately.
		/// </summary>
		protected IAuditTrailCylindersService AuditTrailCylindersService => _auditTrailCylindersService ?? (_auditTrailCylindersService = ServiceLocator.Current.GetService<IAuditTrailCylindersService>());
		protected IAuditTrailKeysService AuditTrailKeysService => _auditTrailKeysService ?? (_auditTrailKeysService = ServiceLocator.Current.GetService<IAuditTrailKeysService>());

		protected IScheduleTemplatesService ScheduleTemplatesService => _scheduleTemplatesService ?? (_scheduleTemplatesService = ServiceLocator.Current.GetService<IScheduleTemplatesService>());
		/// <summary>
		/// ControllersService has no transceiver counterpart among these properties; it is the only
		/// controller-related dependency exposed here.
		/// </summary>
		protected IControllersService ControllersService => _controllersService ?? (_controllersService = ServiceLocator.Current.GetService<IControllersService>());

		#endregion

		#endregion

		#region Fields

		/// <summary>
		/// Every backing field is static and starts as null. Only the property getters above write
		/// to them, so the first resolution through any subclass object fills the cache for all
		/// others, and the value stays until the process ends.
		/// </summary>
		private static HexadecimalUtils _hexadecimalUtils;
		private static IDatabaseManager _databaseManager;
		private static IConfigurationTransceiver _configurationTransceiver;
		private static ICountersTransceiver _countersTransceiver;
		private static IHandOutInTextTemplatesTransceiver _handOutInTextTemplatesTransceiver;
		private static ISystemsTransceiver _systemsTransceiver;
		private static IUsersTransceiver _usersTransceiver;
		private static IUserConfigurationTransceiver _userConfigurationTransceiver;
		private static IPersonsTransceiver _personsTransceiver;
		private static ICKeysTransceiver _cKeysTransceiver;
		private static IKeyLinesTransceiver _keyLinesTransceiver;
		private static IMechanicalKeysTransceiver _mechanicalKeysTransceiver;
		private static IKeyGroupsTransceiver _keyGroupsTransceiver;
		private static IElectronicKeysTransceiver _electronicKeysTransceiver;
		private static IHandOutsTransceiver _handOutsTransceiver;
		private static IHandInsTransceiver _handInsTransceiver;

        /// <summary>
        /// Overdue-notification transceiver caches. The property names above differ from these
        /// field names for the employee and visitor entries.
        /// </summary>
        private static IOverdueKeysNotificationsTransceiver _overdueKeyNotificationsTransceiver;
        private static IOverdueEmployeesNotificationsTransceiver _overdueEmployeesNotificationsTransceiver;
        private static IOverdueVisitorsNotificationsTransceiver _overdueVisitorsNotificationsTransceiver;
        private static IBackupReminderNotificationsTransceiver _backupReminderNotificationsTransceiver;

        private static ICylindersTransceiver _cylindersTransceiver;
		private static ICylinderGroupsTransceiver _cylinderGroupsTransceiver;
		private static IAccessesTransceiver _accessesTransceiver;
		private static IJobsTransceiver _jobsTransceiver;
		private static ICKeyTasksTransceiver _cKeyTasksTransceiver;

		private static IAuditTrailCylindersTransceiver _auditTrailCylindersTransceiver;
		private static IAuditTrailKeysTransceiver _auditTrailKeysTransceiver;

		private static ICLIQSecInfoTransceiver _cliqSecInfoTransceiver;

		private static IColumnsTransceiver _columnsTransceiver;

		private static ISystemCountersTransceiver _systemCountersTransceiver;
		private static IScheduleTemplatesTransceiver _scheduleTemplatesTransceiver;
		private static IEventsTransceiver _eventsTransceiver;

		/// <summary>
		/// Fields are not declared in the same order as their properties; for example,
		/// _systemsService and the user, configuration, counters and columns services sit between
		/// transceiver groups. Only the getter that reads a field decides when it is filled, so
		/// this order has no effect.
		/// </summary>
		private static ISystemsService _systemsService;

		private static IUsersService _usersService;
		private static IConfigurationService _configurationService;
		private static ICountersService _countersService;
		private static IColumnsService _columnsService;

		/// <summary>
		/// Backing caches for the remote-PD and firmware transceivers, filled only through
		/// RemotePDsTransceiver, EncryptedFirmwaresTransceiver and the two firmware-upgrade
		/// properties.
		/// </summary>
		private static IRemotePDsTransceiver _remotePDsTransceiver;

		private static IEncryptedFirmwaresTransceiver _encryptedFirmwaresTransceiver;
		private static ICylinderFirmwareUpgradeSessionsTransceiver _cylinderFirmwareUpgradeSessionsTransceiver;
		private static ICylinderFirmwareUpgradeSessionItemsTransceiver _cylinderFirmwareUpgradeSessionItemsTransceiver;

		private static IHandOutInTextTemplatesService _handOutInTextTemplatesService;
		private static ISystemCountersService _systemCountersService;
		private static IMechanicalKeysService _mechanicalKeysService;
		private static IElectronicKeysService _electronicKeysService;
		private static ICKeysService _cKeysService;
		private static IHandOutsService _handOutsService;

		private static IPersonsService _personsService;

        /// <summary>
        /// Caches for the four notification services. Each is assigned only by its own property
        /// getter, so a null here means that property has not yet been read, or that the locator
        /// returned null for it.
        /// </summary>
        private static IOverdueKeysNotificationsService _overdueKeyNotificationsService;
        private static IOverdueEmployeesNotificationsService _overdueEmployeesNotificationsService;
        private static IOverdueVisitorsNotificationsService _overdueVisitorsNotificationsService;
        private static IBackupReminderNotificationsService _backupReminderNotificationsService;

        private static IKeyLinesService _keyLinesService;
		private static IKeyGroupsService _keyGroupsService;

		private static ICylindersService _cylindersService;
		private static ICylinderGroupsService _cylinderGroupsService;
		private static IHandInsService _handInsService;
		private static IAccessesService _accessesService;
		private static ICylinderJobsService _cylinderJobsService;
		private static IDynamicKeyJobsService _dynamicKeyJobsService;
		private static IEventsImportCreationService _eventsImportCreationService;
		private static IEventsStatusChangeService _eventsStatusChangeService;
		private static IEventsAccessChangeService _eventsAccessChangeService;
		private static ICKeyTasksService _cKeyTasksService;
		private static IRemotePDsService _remotePDsService;

		/// <summary>
		/// Audit-trail service caches, set on first read of AuditTrailCylindersService and
		/// AuditTrailKeysService respectively.
		/// </summary>
		private static IAuditTrailCylindersService _auditTrailCylindersService;
		private static IAuditTrailKeysService _auditTrailKeysService;

		private static IScheduleTemplatesService _scheduleTemplatesService;
		/// <summary>
		/// Last cache in the class, filled only by the ControllersService getter on its first
		/// successful lookup.
		/// </summary>
		private static IControllersService _controllersService;

		#endregion
	}
}
