/*
 * Enumerates why a programming job was made; None comes first and so has the value 0, which is
 * also the default of any JobReason field.
 */
namespace ElvoTor.Types.Jobs
{
    /// <summary>
    /// Why a programming job was made.
    /// </summary>
    public enum JobReason
    {
        None,
        AddElectronicKeyPermission,
        RemoveElectronicKeyPermission,
        AddKeyGroupPermission,
        RemoveKeyGroupPermission,
        SetCylinderPermissions,
        Reprogramming,
        ReadAuditTrail,
        SwitchAuditTrail,
        SynchronizeCOptions,
        UpdateValidity,
        UpdateSchedule
    }
}
