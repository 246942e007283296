namespace ElvoTor.Types.Jobs
{
    /// <summary>
    /// State of a programming job.
    /// </summary>
    public enum JobStatus
    {
        Planned,
        Pending,
        SentToController,
        Running,
        NotAllowed
    }
}
