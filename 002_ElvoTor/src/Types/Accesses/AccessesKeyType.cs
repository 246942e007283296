namespace ElvoTor.Types.Accesses
{
    /// <summary>
    /// Kind of key element that a row of accesses belongs to.
    /// </summary>
    public enum AccessesKeyType
    {
        None,
        ElectronicKey,
        KeyGroup,
        KeyLine,
        MechanicalKey,
        CKey
    }
}
