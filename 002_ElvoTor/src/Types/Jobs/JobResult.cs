namespace ElvoTor.Types.Jobs
{
    /// <summary>
    /// Outcome of the jobs received for one cylinder side.
    /// </summary>
    public enum JobResult
    {
        Completed,
        NotCompleted,
        NotExecuted
    }
}
