namespace ElvoTor.Types.Notifications
{
    /// <summary>
    /// Category of a line of the notifications summary.
    /// </summary>
    public enum NotificationSummaryType
    {
        None,
        OverdueKey,
        OverdueEmployee,
        OverdueVisitor,
        BackupReminder,
        ControllerTaskCompleted,
        KeyRevalidated
    }
}
