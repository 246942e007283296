/*
 * Lists the kinds of action a business log entry can record. Members take consecutive values from
 * zero in declaration order, so inserting one in the middle shifts the number of every later
 * member.
 */
namespace ElvoTor.Managers.Logs.Types
{
    /// <summary>
    /// Action a business log entry records.
    /// </summary>
    public enum LogBusinessAction
    {
        Create,
        Update,
        Delete,
        Activate,
        Deactivate,
        Import,
        ImportExtension,
        UpdateExtension,
        UpdateDST,
        MigrateSystem,
        Migrate,
        Export,
        SetAsBroken,
        SetAsLost,
        ReturnToSystem,
        Copy,
        HandIn,
        RequestSwitchAuditTrail,
        DoFullBackup,
        DoSystemBackup,
        RestoreFullBackup,
        RestoreSystemBackup
    }
}
