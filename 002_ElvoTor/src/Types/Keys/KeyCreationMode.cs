namespace ElvoTor.Types.Keys
{
    /// <summary>
    /// How a key came into the system.
    /// </summary>
    public enum KeyCreationMode
    {
        Manually,
        Imported
    }
}
