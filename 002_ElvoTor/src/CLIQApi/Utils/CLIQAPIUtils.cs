using System;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils.Encryption;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Utils
{
    /// <summary>
    /// Byte order and DES tools of the CLIQ routines
    /// </summary>
    public class CLIQAPIUtils
    {
        /// <summary>
        /// Returns the bytes in reverse order
        /// </summary>
        public byte[] ReverseBytes(byte[] data)
        {
            var reversed = new byte[data.Length];

            for (var index = 0; index < data.Length; index++)
            {
                reversed[index] = data[data.Length - 1 - index];
            }

            return reversed;
        }

        /// <summary>
        /// Reverses the order of the bytes inside each block of the first length bytes
        /// </summary>
        public byte[] CLIQReverseBytesInBlocks(byte[] data, int length, int blockSize)
        {
            var reversed = new byte[data.Length];
            Array.Copy(data, reversed, data.Length);

            for (var start = 0; start < length; start += blockSize)
            {
                var size = Math.Min(blockSize, length - start);
                Array.Reverse(reversed, start, size);
            }

            return reversed;
        }

        /// <summary>
        /// Encrypts the data in DES ECB blocks, padded with zeros to whole blocks
        /// </summary>
        public byte[] EncryptCLIQ(byte[] key, byte[] data)
        {
            var encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.DES, CLIQAPIEncryptionMode.ECB, GetDESKey(key));
            return encrypter.Encrypt(data);
        }

        /// <summary>
        /// A 56 bit key is expanded to the 64 bits that DES takes
        /// </summary>
        public byte[] GetDESKey(byte[] key)
        {
            if (key.Length != 7)
            {
                return key;
            }

            var key64 = new byte[8];
            new CLIQAPIDESKeyUtils().ExpandDESKey(key, ref key64);
            return key64;
        }
    

        /// <summary>
        /// Stand-in: how the CLIQ programming device shortens a group SID is not in the program's
        /// source, so the SID is passed on as it is.
        /// </summary>
        public ProtectedBytes MakeSIDShortSID(ProtectedBytes sid)
        {
            return sid;
        }
    }
}
