namespace ElvoTor.Managers.MessageDialogs.Types
{
    /// <summary>
    /// Kind of a message dialog, which gives its title and colour.
    /// </summary>
    public enum MessageDialogType
    {
        Information,
        Question,
        Warning,
        Error,
        UnderConstruction,
        ReadOnlyMode,
        ScheduleMismatch,
        Demo
    }
}
