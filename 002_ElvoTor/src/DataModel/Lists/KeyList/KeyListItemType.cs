namespace ElvoTor.DataModel.Lists.KeyList
{
    /// <summary>
    /// Kind of row of the key list: key lines hold mechanical keys and key groups, key groups hold
    /// electronic keys.
    /// </summary>
    public enum KeyListItemType
    {
        None,
        DontCare,
        KeyLine,
        KeyGroup,
        MechanicalKey,
        ElectronicKey
    }
}
