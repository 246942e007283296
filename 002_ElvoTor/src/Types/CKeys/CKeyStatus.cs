namespace ElvoTor.Types.CKeys
{
    /// <summary>
    /// State of a C-Key.
    /// </summary>
    public enum CKeyStatus
    {
        InStock,
        HandedOut,
        Broken,
        Lost,
        Locked,
        Disabled,
        Planned
    }
}
