namespace ElvoTor.Types.Jobs
{
    /// <summary>
    /// Outcome of one job received from a C-Key.
    /// </summary>
    public enum ReceivedJobResult
    {
        Executed,
        NotCompleted,
        NotExecuted,
        Error
    }
}
