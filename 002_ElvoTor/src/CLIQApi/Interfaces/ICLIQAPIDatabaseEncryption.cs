namespace ElvoTor.CLIQApi.Interfaces
{
    /// <summary>
    /// Encryption key of the database files of a system
    /// </summary>
    public interface ICLIQAPIDatabaseEncryption
    {
    }
}
