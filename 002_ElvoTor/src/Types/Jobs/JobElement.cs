namespace ElvoTor.Types.Jobs
{
    /// <summary>
    /// Element a job entry refers to.
    /// </summary>
    public enum JobElement
    {
        None,
        Cylinder,
        KeyGroup,
        DynamicKey
    }
}
