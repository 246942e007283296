/*
 * Acts as the single entry point for every stored procedure name the database layer calls. It
 * holds one names object per schema, each built with its bracketed schema prefix. The static
 * get-only properties are created once, when the type is initialized, and shared by all callers
 * for the life of the process. A caller writes StoredProcedureNames.KeyGroups.CreateKeyGroup and
 * receives the schema-qualified string. No initializer depends on another, so the order of the
 * lines has no effect.
 */
namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// The stored procedure names, one property per schema
    /// </summary>
    public static class StoredProcedureNames
    {
        /// <summary>
        /// Each line pairs a names class with its prefix. Every prefix is a bracket-quoted schema
        /// name ending in a dot, because the names classes add the procedure name directly with no
        /// separator. Adding a schema takes a new class derived from StoredProcedureNamesBase plus
        /// one line here in the same form.
        /// </summary>
        public static AccessesStoredProcedureNames Accesses { get; } = new AccessesStoredProcedureNames("[accesses].");
        public static AuditTrailCylindersStoredProcedureNames AuditTrailCylinders { get; } = new AuditTrailCylindersStoredProcedureNames("[auditTrailCylinders].");
        public static AuditTrailKeysStoredProcedureNames AuditTrailKeys { get; } = new AuditTrailKeysStoredProcedureNames("[auditTrailKeys].");
        public static BackupReminderNotificationsStoredProcedureNames BackupReminderNotifications { get; } = new BackupReminderNotificationsStoredProcedureNames("[backupReminderNotifications].");
        public static BackwardsStorageStoredProcedureNames BackwardsStorage { get; } = new BackwardsStorageStoredProcedureNames("[backwardsStorage].");
        public static CKeyTasksStoredProcedureNames CKeyTasks { get; } = new CKeyTasksStoredProcedureNames("[cKeyTasks].");
        public static CKeysStoredProcedureNames CKeys { get; } = new CKeysStoredProcedureNames("[cKeys].");
        /// <summary>
        /// The prefix string, not the property name, is what reaches the database. Here the
        /// property is CLIQAPI while the schema text is "cliqApi", so renaming one does not change
        /// the other.
        /// </summary>
        public static CLIQAPIStoredProcedureNames CLIQAPI { get; } = new CLIQAPIStoredProcedureNames("[cliqApi].");
        /// <summary>
        /// As above, the property name and the schema text differ in casing. Only the quoted text
        /// is sent.
        /// </summary>
        public static CLIQSecInfoStoredProcedureNames CLIQSecInfo { get; } = new CLIQSecInfoStoredProcedureNames("[cliqSecInfo].");
        public static ColumnsStoredProcedureNames Columns { get; } = new ColumnsStoredProcedureNames("[columns].");
        public static ConfigurationStoredProcedureNames Configuration { get; } = new ConfigurationStoredProcedureNames("[configuration].");
        public static ControllerTaskReceivedNotificationsStoredProcedureNames ControllerTaskReceivedNotifications { get; } = new ControllerTaskReceivedNotificationsStoredProcedureNames("[controllerTaskReceivedNotifications].");
        public static ControllersStoredProcedureNames Controllers { get; } = new ControllersStoredProcedureNames("[controllers].");
        public static CountersStoredProcedureNames Counters { get; } = new CountersStoredProcedureNames("[counters].");
        public static CylinderFirmwareUpgradeSessionItemsStoredProcedureNames CylinderFirmwareUpgradeSessionItems { get; } = new CylinderFirmwareUpgradeSessionItemsStoredProcedureNames("[cylinderFirmwareUpgradeSessionItems].");
        public static CylinderFirmwareUpgradeSessionsStoredProcedureNames CylinderFirmwareUpgradeSessions { get; } = new CylinderFirmwareUpgradeSessionsStoredProcedureNames("[cylinderFirmwareUpgradeSessions].");
        public static CylinderGroupsStoredProcedureNames CylinderGroups { get; } = new CylinderGroupsStoredProcedureNames("[cylinderGroups].");
        public static CylindersStoredProcedureNames Cylinders { get; } = new CylindersStoredProcedureNames("[cylinders].");
        public static ElectronicKeysStoredProcedureNames ElectronicKeys { get; } = new ElectronicKeysStoredProcedureNames("[electronicKeys].");
        public static EncryptedFirmwaresStoredProcedureNames EncryptedFirmwares { get; } = new EncryptedFirmwaresStoredProcedureNames("[encryptedFirmwares].");
        public static EventsStoredProcedureNames Events { get; } = new EventsStoredProcedureNames("[events].");
        public static HandInsStoredProcedureNames HandIns { get; } = new HandInsStoredProcedureNames("[handIns].");
        public static HandOutInTextTemplatesStoredProcedureNames HandOutInTextTemplates { get; } = new HandOutInTextTemplatesStoredProcedureNames("[handOutInTextTemplates].");
        public static HandOutsStoredProcedureNames HandOuts { get; } = new HandOutsStoredProcedureNames("[handOuts].");
        public static JobsStoredProcedureNames Jobs { get; } = new JobsStoredProcedureNames("[jobs].");
        /// <summary>
        /// Traced through this entry, StoredProcedureNames.KeyGroups.GetKeyGroupsBySystem
        /// concatenates "[keyGroups]." and "GetKeyGroupsBySystem" into
        /// "[keyGroups].GetKeyGroupsBySystem".
        /// </summary>
        public static KeyGroupsStoredProcedureNames KeyGroups { get; } = new KeyGroupsStoredProcedureNames("[keyGroups].");
        public static KeyLinesStoredProcedureNames KeyLines { get; } = new KeyLinesStoredProcedureNames("[keyLines].");
        public static MechanicalKeysStoredProcedureNames MechanicalKeys { get; } = new MechanicalKeysStoredProcedureNames("[mechanicalKeys].");
        public static OverdueEmployeesNotificationsStoredProcedureNames OverdueEmployeesNotifications { get; } = new OverdueEmployeesNotificationsStoredProcedureNames("[overdueEmployeesNotifications].");
        public static OverdueKeysNotificationsStoredProcedureNames OverdueKeysNotifications { get; } = new OverdueKeysNotificationsStoredProcedureNames("[overdueKeysNotifications].");
        public static OverdueVisitorsNotificationsStoredProcedureNames OverdueVisitorsNotifications { get; } = new OverdueVisitorsNotificationsStoredProcedureNames("[overdueVisitorsNotifications].");
        public static PersonsStoredProcedureNames Persons { get; } = new PersonsStoredProcedureNames("[persons].");
        public static RemotePDsStoredProcedureNames RemotePDs { get; } = new RemotePDsStoredProcedureNames("[remotePDs].");
        public static RevalidatedKeysNotificationsStoredProcedureNames RevalidatedKeysNotifications { get; } = new RevalidatedKeysNotificationsStoredProcedureNames("[revalidatedKeysNotifications].");
        public static ScheduleTemplatesStoredProcedureNames ScheduleTemplates { get; } = new ScheduleTemplatesStoredProcedureNames("[scheduleTemplates].");
        /// <summary>
        /// Systems and SystemCounters break the alphabetical run. Their position is harmless
        /// because the properties are independent.
        /// </summary>
        public static SystemsStoredProcedureNames Systems { get; } = new SystemsStoredProcedureNames("[systems].");
        public static SystemCountersStoredProcedureNames SystemCounters { get; } = new SystemCountersStoredProcedureNames("[systemCounters].");
        public static UserConfigurationStoredProcedureNames UserConfiguration { get; } = new UserConfigurationStoredProcedureNames("[userConfiguration].");
        /// <summary>
        /// Because the instances are shared and live for the whole process, they must stay free of
        /// mutable per-call state; the shown names classes only compute strings.
        /// </summary>
        public static UsersStoredProcedureNames Users { get; } = new UsersStoredProcedureNames("[users].");
    }
}
