namespace ElvoTor.CLIQApi.Types
{
    /// <summary>
    /// Block mode of the cipher.
    /// </summary>
    public enum CLIQAPIEncryptionMode
    {
        ECB,
        CBC
    }
}
