namespace ElvoTor.CLIQApi.Types
{
    /// <summary>
    /// Outcome of reading a task from a C-Key.
    /// </summary>
    public enum CLIQAPIReadTaskFromCKeyResult
    {
        OK,
        Error,
        OutOfMemory
    }
}
