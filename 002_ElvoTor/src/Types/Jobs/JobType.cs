namespace ElvoTor.Types.Jobs
{
    /// <summary>
    /// Kind of programming job.
    /// </summary>
    public enum JobType
    {
        None,
        Authorizations,
        Reprogram,
        AuditTrail,
        Validity,
        Schedule
    }
}
