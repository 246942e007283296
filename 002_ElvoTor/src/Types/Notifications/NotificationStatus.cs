namespace ElvoTor.Types.Notifications
{
    /// <summary>
    /// Whether a notification was seen.
    /// </summary>
    public enum NotificationStatus
    {
        New,
        Viewed
    }
}
