namespace ElvoTor.Types.Cylinders
{
    /// <summary>
    /// How a cylinder came into the system.
    /// </summary>
    public enum CylinderCreationMode
    {
        Manually,
        Imported
    }
}
