namespace ElvoTor.Types.Systems
{
    /// <summary>
    /// Kind of locking system.
    /// </summary>
    public enum SystemType
    {
        Electronic,
        Mechanical
    }
}
