using System;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils.Encryption;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Utils
{
    /// <summary>
    /// Calculates the MAC that signs the encrypted queries: a CBC-MAC, the last block of the data
    /// encrypted in CBC from a zero initial vector.
    /// </summary>
    public class CLIQAPIMACUtils
    {
        /// <summary>
        /// AES MAC: the first 8 bytes of the last AES block
        /// </summary>
        public byte[] CalculateMACAES(byte[] data, ProtectedBytes key)
        {
            var encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, key.GetData());
            return GetLastBlock(encrypter.Encrypt(data), 16, 8);
        }

        /// <summary>
        /// DES MAC: the last DES block; a 56 bit key is expanded to 64 bits first
        /// </summary>
        public byte[] CalculateMACDES(byte[] data, ProtectedBytes key)
        {
            var encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.DES, CLIQAPIEncryptionMode.CBC, new CLIQAPIUtils().GetDESKey(key.GetData()));
            return GetLastBlock(encrypter.Encrypt(data), 8, 8);
        }

        private byte[] GetLastBlock(byte[] encryptedData, int blockSize, int macLength)
        {
            var mac = new byte[macLength];
            Array.Copy(encryptedData, encryptedData.Length - blockSize, mac, 0, macLength);
            return mac;
        }
    }
}
