namespace ElvoTor.Types.Notifications
{
    /// <summary>
    /// Kind of key a notification is about.
    /// </summary>
    public enum NotificationKeyType
    {
        None,
        ElectronicKey,
        MechanicalKey,
        CKey
    }
}
