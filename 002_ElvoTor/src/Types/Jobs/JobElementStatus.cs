namespace ElvoTor.Types.Jobs
{
    /// <summary>
    /// Job state of an element as the lockchart shows it.
    /// </summary>
    public enum JobElementStatus
    {
        None,
        CylinderPlanned,
        CylinderPending,
        DynamicKeyPending,
        CurrentKey,
        CurrentDynamicKeyPending
    }
}
