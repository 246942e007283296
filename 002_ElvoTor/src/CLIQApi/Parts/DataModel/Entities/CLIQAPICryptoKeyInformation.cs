using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Parts.DataModel.Entities
{
    /// <summary>
    /// Encryption key of a database file of a system key.
    /// </summary>
    public class CLIQAPICryptoKeyInformation
    {
        public int IDSystemKey { get; set; }

        public int IDFile { get; set; }

        public ProtectedBytes Key { get; set; }
    }
}
