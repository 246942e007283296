namespace ElvoTor.Types.Keys
{
    /// <summary>
    /// How the key list shows its data.
    /// </summary>
    public enum KeyListDataMode
    {
        Normal,
        Filtered,
        HandInNormal,
        HandInFiltered
    }
}
