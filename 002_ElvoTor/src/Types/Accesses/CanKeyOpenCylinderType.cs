namespace ElvoTor.Types.Accesses
{
    /// <summary>
    /// Whether a key opens a cylinder, and on which side.
    /// </summary>
    public enum CanKeyOpenCylinderType
    {
        No,
        Yes,
        ASide,
        BSide,
        Both
    }
}
