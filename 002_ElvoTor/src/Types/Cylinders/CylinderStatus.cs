namespace ElvoTor.Types.Cylinders
{
    /// <summary>
    /// State of a cylinder.
    /// </summary>
    public enum CylinderStatus
    {
        None,
        Planned,
        InStock,
        Installed,
        Broken,
        Lost
    }
}
