namespace ElvoTor.Types.Events
{
    /// <summary>
    /// Step in the life of an access change on a cylinder.
    /// </summary>
    public enum EventAccessChangeType
    {
        None,
        SettingAccessRequired,
        SettingAccessCancelled,
        SettingAccessProgrammed,
        RemoveAccessRequired,
        RemoveAccessCancelled,
        LOALListDeleted
    }
}
