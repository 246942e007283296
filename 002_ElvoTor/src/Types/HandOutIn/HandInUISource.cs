namespace ElvoTor.Types.HandOutIn
{
    /// <summary>
    /// Place of the program a hand-in was started from.
    /// </summary>
    public enum HandInUISource
    {
        KeyListContextOptions,
        CKeyListContextOptions
    }
}
