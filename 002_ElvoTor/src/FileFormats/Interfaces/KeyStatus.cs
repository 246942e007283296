namespace ElvoTor.FileFormats.Interfaces
{
    /// <summary>
    /// Key states that a migration file's hand-out history records, as the key states' bytes of the events.
    /// </summary>
    public enum KeyStatus : byte
    {
        eOriginalStatus = ElvoTor.Types.Keys.KeyStatus.InStock,
        eHandedOut = ElvoTor.Types.Keys.KeyStatus.HandedOut
    }
}
