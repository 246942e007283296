/*
 * Enumerates the list and view sections under the columns namespace, each given an explicit
 * integer value.
 */
namespace ElvoTor.UIModel.Columns {
    public enum ColumnsSection {
        /// <summary>
        /// Unknown is zero, so an unassigned ColumnsSection field or variable defaults to it.
        /// </summary>
        Unknown = 0,
        SystemList = 1,
        /// <summary>
        /// The numbering skips 2; each value from 3 through 38 is used exactly once.
        /// </summary>
        CKeyList = 3,
        UserList = 4,
        CylinderList = 5,
        KeyList = 6,
        MechanicalKeyList = 7,
        ElectronicKeyList = 8,
        CylinderKeyGroupList = 9,
        EmployeeList = 10,
        VisitorList = 11,
        CKeysxUserList = 12,
        KeysInPossessionList = 13,
        LockchartKeys = 14,
        LockchartCylinders = 15,
        PersonsList = 16,
        OverdueKeyList = 17,
        OverdueEmployeeList = 18,
        OverdueVisitorList = 19,
        JobCylinderList = 20,
        CylinderGroupList = 21,
        JobKeyList = 22,
        BrokenLostCylinderList = 23,
        KeyAccesesCylinderList = 24,
        CylinderAuditTrailList = 25,
        KeyAuditTrailList = 26,
        BackupReminderList = 27,
        EventLogsStatusList = 28,
        EventLogsAccessList = 29,
        LockchartCKeys = 30,
        FirmwareUpgradeSessionsList = 31,
        FirmwareUpgradeSessionDetailsList = 32,
        ImportIssuesList = 33,
        /// <summary>
        /// The portrait variants get their own numbers instead of sharing those of the event log
        /// lists they mirror.
        /// </summary>
        EventLogsStatusListPortrait = 34,
        EventLogsAccessListPortrait = 35,
        RemoteList = 36,
        EventLogsHandOutList = 37,
        HandOut = 38,
    }
}
