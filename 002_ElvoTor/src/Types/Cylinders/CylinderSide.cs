namespace ElvoTor.Types.Cylinders
{
    /// <summary>
    /// Side of a cylinder.
    /// </summary>
    public enum CylinderSide
    {
        None,
        ASide,
        BSide,
        Both
    }
}
