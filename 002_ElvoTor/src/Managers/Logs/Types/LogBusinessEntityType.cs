namespace ElvoTor.Managers.Logs.Types
{
    /// <summary>
    /// Kind of entity a business log entry is about.
    /// </summary>
    public enum LogBusinessEntityType
    {
        Installation,
        System,
        User,
        Employee,
        Visitor,
        CKey,
        ElectronicKey,
        MechanicalKey,
        KeyGroup,
        KeyLine,
        Cylinder,
        CylinderGroup,
        RemotePD,
        EncryptedFirmware,
        ScheduleTemplate,
        HandOut,
        HandIn
    }
}
