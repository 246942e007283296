namespace ElvoTor.Types.Events
{
    /// <summary>
    /// Kind of element whose access changed.
    /// </summary>
    public enum EventAccessChangedElementType
    {
        ElectronicKey,
        KeyGroup,
        KeyLine,
        Cylinder
    }
}
