namespace ElvoTor.Types.Cylinders
{
    /// <summary>
    /// How the cylinder list shows its data.
    /// </summary>
    public enum CylinderListDataMode
    {
        Normal,
        Filtered,
        Ordered
    }
}
