using System.Security.Cryptography;

namespace ElvoTor.CLIQApi.Utils
{
    /// <summary>
    /// Generates random keys
    /// </summary>
    public class CLIQAPIRandomKeyGenerator
    {
        /// <summary>
        /// Returns a key of the given length in cryptographically random bytes
        /// </summary>
        public byte[] GenerateRandomKey(int length)
        {
            var key = new byte[length];

            using (var generator = new RNGCryptoServiceProvider())
            {
                generator.GetBytes(key);
            }

            return key;
        }
    }
}
