namespace ElvoTor.CLIQApi.Types
{
    /// <summary>
    /// Outcome of sending a task to a C-Key.
    /// </summary>
    public enum CLIQAPISendCKeyTaskResult
    {
        OK,
        Error,
        LOTFull
    }
}
