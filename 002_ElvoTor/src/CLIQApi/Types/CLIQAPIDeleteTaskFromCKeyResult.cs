namespace ElvoTor.CLIQApi.Types
{
    /// <summary>
    /// Outcome of deleting a task from a C-Key.
    /// </summary>
    public enum CLIQAPIDeleteTaskFromCKeyResult
    {
        OK,
        Error
    }
}
