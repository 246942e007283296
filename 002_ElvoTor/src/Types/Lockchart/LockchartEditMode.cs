namespace ElvoTor.Types.Lockchart
{
    /// <summary>
    /// Which elements the lockchart edits.
    /// </summary>
    public enum LockchartEditMode
    {
        Cylinders,
        DynamicKeys,
        Mechanical
    }
}
