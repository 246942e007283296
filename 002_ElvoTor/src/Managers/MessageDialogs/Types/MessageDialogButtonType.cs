namespace ElvoTor.Managers.MessageDialogs.Types
{
    /// <summary>
    /// Button of a message dialog, and the result of the dialog: Closed when it was closed with no
    /// button, Hidden when its hidden shortcut was used.
    /// </summary>
    public enum MessageDialogButtonType
    {
        OK,
        Cancel,
        Yes,
        No,
        Continue,
        Retry,
        Select,
        KeepSchedule,
        UpdateFromKey,
        Closed,
        Hidden
    }
}
