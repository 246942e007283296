/*
 * Enumerates the entity lists, with one member per list from Systems through Controllers. No
 * member has an explicit value, so each value is its position counted from zero: Systems is 0,
 * Users is 1 and Persons is 2. Inserting a member in the middle shifts every later value, which
 * matters wherever these values are stored or compared as numbers.
 */
namespace ElvoTor.Types.UI
{
    /// <summary>
    /// Lists of entities that the services keep.
    /// </summary>
    public enum ListEntityType
    {
        Systems,
        Users,
        Persons,
        Employees,
        Visitors,
        Cylinders,
        CylinderGroups,
        CylinderList,
        KeyList,
        KeyGroups,
        KeysInPossessionList,
        Accesses,
        HandOuts,
        HandIns,
        HandOutTextTemplate,
        ScheduleTemplates,
        CKeys,
        CKeyTasks,
        CylinderJobs,
        DynamicKeyJobs,
        EventsStatusChanged,
        EventsImportCreation,
        AuditTrailCylinders,
        AuditTrailKeys,
        OverdueKeyNotifications,
        OverdueEmployeeNotifications,
        OverdueVisitorNotifications,
        BackupReminderNotifications,
        ControllerTaskReceivedNotifications,
        RevalidatedKeysNotifications,
        CylinderFirmwareUpgradeSessions,
        CylinderFirmwareUpgradeSessionItems,
        RemotePDs,
        Remote,
        Controllers
    }
}
