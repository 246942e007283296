namespace ElvoTor.Types.CKeys
{
    /// <summary>
    /// Role of a C-Key in the system.
    /// </summary>
    public enum CKeyType
    {
        Normal,
        Master,
        SubMaster,
        Replacement,
        OldMaster
    }
}
