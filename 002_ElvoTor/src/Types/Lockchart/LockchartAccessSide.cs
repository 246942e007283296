namespace ElvoTor.Types.Lockchart
{
    /// <summary>
    /// Side of a cylinder an access is set on.
    /// </summary>
    public enum LockchartAccessSide
    {
        None,
        A,
        B,
        Both
    }
}
