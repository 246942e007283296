namespace ElvoTor.Types.Systems
{
    /// <summary>
    /// Encryption of a system's data.
    /// </summary>
    public enum SystemEncryptionMode
    {
        DES,
        AES
    }
}
