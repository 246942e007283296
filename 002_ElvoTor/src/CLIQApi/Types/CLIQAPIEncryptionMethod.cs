namespace ElvoTor.CLIQApi.Types
{
    /// <summary>
    /// Cipher used to talk to the programming device and to protect data.
    /// </summary>
    public enum CLIQAPIEncryptionMethod
    {
        None,
        DES,
        TripleDES,
        AES
    }
}
