namespace ElvoTor.Types.Keys
{
    /// <summary>
    /// Kind of row in the key list.
    /// </summary>
    public enum KeyListItemType
    {
        None,
        DontCare,
        KeyLine,
        KeyGroup,
        ElectronicKey,
        MechanicalKey
    }
}
