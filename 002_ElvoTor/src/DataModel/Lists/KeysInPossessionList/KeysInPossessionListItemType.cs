namespace ElvoTor.DataModel.Lists.KeysInPossessionList
{
    /// <summary>
    /// Kind of key in the list of keys a person holds.
    /// </summary>
    public enum KeysInPossessionListItemType
    {
        ElectronicKey,
        MechanicalKey,
        MasterCKey,
        SubmasterCKey,
        NormalCKey
    }
}
