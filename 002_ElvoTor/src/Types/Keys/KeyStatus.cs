namespace ElvoTor.Types.Keys
{
    /// <summary>
    /// State of a key.
    /// </summary>
    public enum KeyStatus
    {
        None,
        Planned,
        InStock,
        HandedOut,
        Broken,
        Lost
    }
}
