namespace ElvoTor.Managers.Notifications.Interfaces
{
    /// <summary>
    /// Level of a visual notification.
    /// </summary>
    public enum EventLevel
    {
        Info,
        Warning
    }
}
