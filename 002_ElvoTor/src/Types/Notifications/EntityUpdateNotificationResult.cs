namespace ElvoTor.Types.Notifications
{
    /// <summary>
    /// Effect of an entity change on its notifications.
    /// </summary>
    public enum EntityUpdateNotificationResult
    {
        None,
        AddedNotification,
        RemovedNotification
    }
}
