namespace ElvoTor.Types.Events
{
    /// <summary>
    /// Kind of element an event is about.
    /// </summary>
    public enum EventElementType
    {
        None,
        Cylinder,
        ElectronicKey,
        MechanicalKey
    }
}
