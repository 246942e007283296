/*
 * Encrypts and decrypts byte arrays with AES, DES or TripleDES in ECB or CBC mode, using a key and
 * an optional IV held in ProtectedBytes. Encrypt and Decrypt choose a private routine from Method.
 * Each routine builds a fresh provider, sets the cipher mode from Mode, and pushes the data
 * through a CryptoStream into a MemoryTributary. When no IV is held, an all-zero IV of the block
 * size is used: 16 bytes for AES, 8 for DES and TripleDES. Encryption zero-pads input that is not
 * a whole number of blocks, while decryption never strips padding, and failures inside a transform
 * come back as null.
 */
using System;
using System.Security.Cryptography;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Arrays;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Utils.Encryption
{
    public class CLIQAPIEncrypter : IDisposable
    {
        /// <summary>
        /// Only ECB and CBC are handled; any other value makes every Encrypt and Decrypt call
        /// return null.
        /// </summary>
        private CLIQAPIEncryptionMode _mode;

        /// <summary>
        /// The key bytes are handed straight to CreateEncryptor or CreateDecryptor, so their length
        /// must suit the chosen algorithm or the call fails and null is returned.
        /// </summary>
        private ProtectedBytes _key;

        /// <summary>
        /// Null means an all-zero IV is used; DES and TripleDES encryption replace null with that
        /// IV, while the AES path leaves it null.
        /// </summary>
        private ProtectedBytes _iv;

        /// <summary>
        /// Both constructors overwrite this default, so AES only applies until construction
        /// finishes.
        /// </summary>
        private CLIQAPIEncryptionMethod _method = CLIQAPIEncryptionMethod.AES;

        /// <summary>
        /// Leaves the IV unset, so transforms fall back to a zero IV until SetInitialVector is
        /// called.
        /// </summary>
        public CLIQAPIEncrypter(CLIQAPIEncryptionMethod method, CLIQAPIEncryptionMode mode, byte[] encryptionKey)
        {
            _method = method;
            _mode = mode;
            _key = new ProtectedBytes(encryptionKey);
            _iv = null;
        }

        public CLIQAPIEncrypter(CLIQAPIEncryptionMethod method, CLIQAPIEncryptionMode mode, byte[] encryptionKey, byte[] iv)
        {
            _method = method;
            _mode = mode;
            _key = new ProtectedBytes(encryptionKey);
            _iv = new ProtectedBytes(iv);
        }

        public CLIQAPIEncryptionMethod Method => _method;

        public CLIQAPIEncryptionMode Mode => _mode;

        /// <summary>
        /// Returns null for an unrecognised Method value, as well as for any failure caught inside
        /// the chosen routine.
        /// </summary>
        public byte[] Encrypt(byte[] data)
        {
            switch (Method)
            {
                case CLIQAPIEncryptionMethod.AES:
                    return EncryptAES(data);
                case CLIQAPIEncryptionMethod.DES:
                    return EncryptDES(data);
                case CLIQAPIEncryptionMethod.TripleDES:
                    return EncryptTripleDES(data);
            }
            return null;
        }

        /// <summary>
        /// Dispatches the same way as Encrypt, and likewise gives null for an unknown Method.
        /// </summary>
        public byte[] Decrypt(byte[] data)
        {
            switch (Method)
            {
                case CLIQAPIEncryptionMethod.AES:
                    return DecryptAES(data);
                case CLIQAPIEncryptionMethod.DES:
                    return DecryptDES(data);
                case CLIQAPIEncryptionMethod.TripleDES:
                    return DecryptTripleDES(data);
            }
            return null;
        }

        public void SetInitialVector(byte[] newIV)
        {
            _iv = new ProtectedBytes(newIV);
        }

        /// <summary>
        /// Throws NullReferenceException while no IV is held, for example after the key-only
        /// constructor or after Dispose.
        /// </summary>
        public byte[] GetInitialVector()
        {
            return _iv.GetData();
        }

        public void SetMode(CLIQAPIEncryptionMode mode)
        {
            _mode = mode;
        }

        /// <summary>
        /// Drops the key and IV references; later Encrypt and Decrypt calls return null because
        /// reading _key fails inside their try blocks.
        /// </summary>
        public void Dispose()
        {
            _key = null;
            _iv = null;
        }

        private byte[] EncryptAES(byte[] data)
        {
            RijndaelManaged aes = new RijndaelManaged();
            aes.KeySize = 128;
            // Block-aligned input is encrypted unpadded, so 32 bytes give 32 bytes; otherwise
            // zeros fill the last block, so 20 bytes give 32. data.Length is read outside the try,
            // so null data throws instead of returning null.
            aes.Padding = PaddingMode.None;
            if (data.Length % 16 != 0)
            {
                aes.Padding = PaddingMode.Zeros;
            }
            switch (Mode)
            {
                case CLIQAPIEncryptionMode.ECB:
                    aes.Mode = CipherMode.ECB;
                    break;
                case CLIQAPIEncryptionMode.CBC:
                    aes.Mode = CipherMode.CBC;
                    break;
                default:
                    return null;
            }
            try
            {
                byte[] result = null;
                // In ECB mode this IV is ignored by the transform.
                byte[] rgbIV = ((_iv == null) ? new byte[16] : _iv.GetData());
                ICryptoTransform transform = aes.CreateEncryptor(_key.GetData(), rgbIV);
                // The transform already holds its IV, so this assignment only makes aes.IV equal
                // the IV in use, and the write-back below stores that same value, leaving _iv
                // unchanged across calls.
                aes.IV = rgbIV;
                using (MemoryTributary outputStream = new MemoryTributary())
                {
                    // Disposing the CryptoStream flushes the final block into the output, which is
                    // why ToArray is read only after the inner using ends.
                    using (CryptoStream cryptoStream = new CryptoStream(outputStream, transform, CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(data, 0, data.Length);
                    }
                    result = outputStream.ToArray();
                }
                // Only an IV that was already set is stored again, so a null IV stays null here.
                if (_iv != null)
                {
                    _iv = new ProtectedBytes(aes.IV);
                }
                return result;
            }
            catch
            {
                // Key-length errors and stream failures all surface as null rather than as an
                // exception.
                return null;
            }
        }

        private byte[] DecryptAES(byte[] data)
        {
            RijndaelManaged aes = new RijndaelManaged();
            aes.KeySize = 128;
            switch (Mode)
            {
                case CLIQAPIEncryptionMode.ECB:
                    aes.Mode = CipherMode.ECB;
                    break;
                case CLIQAPIEncryptionMode.CBC:
                    aes.Mode = CipherMode.CBC;
                    break;
                default:
                    return null;
            }
            try
            {
                byte[] result = null;
                byte[] iv = ((_iv == null) ? new byte[16] : _iv.GetData());
                // Decryption is always unpadded, so input must be a whole number of blocks or the
                // stream throws on close and null is returned; zero padding added during
                // encryption stays in the output.
                aes.Padding = PaddingMode.None;
                using (MemoryTributary memoryTributary = new MemoryTributary())
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryTributary, aes.CreateDecryptor(_key.GetData(), iv), CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(data, 0, data.Length);
                        // Close flushes the last block; the enclosing using then disposes an
                        // already closed stream.
                        cryptoStream.Close();
                    }
                    result = memoryTributary.ToArray();
                }
                return result;
            }
            catch
            {
                return null;
            }
        }

        private byte[] EncryptDES(byte[] data)
        {
            DESCryptoServiceProvider dESCryptoServiceProvider = new DESCryptoServiceProvider();
            dESCryptoServiceProvider.KeySize = 64;
            dESCryptoServiceProvider.Padding = PaddingMode.None;
            // 8 is the DES block size; zero padding is chosen the same way as in EncryptAES.
            if (data.Length % 8 != 0)
            {
                dESCryptoServiceProvider.Padding = PaddingMode.Zeros;
            }
            switch (Mode)
            {
                case CLIQAPIEncryptionMode.ECB:
                    dESCryptoServiceProvider.Mode = CipherMode.ECB;
                    break;
                case CLIQAPIEncryptionMode.CBC:
                    dESCryptoServiceProvider.Mode = CipherMode.CBC;
                    break;
                default:
                    return null;
            }
            try
            {
                byte[] result = null;
                byte[] rgbIV = ((_iv == null) ? new byte[8] : _iv.GetData());
                ICryptoTransform transform = dESCryptoServiceProvider.CreateEncryptor(_key.GetData(), rgbIV);
                dESCryptoServiceProvider.IV = rgbIV;
                using (MemoryTributary outputStream = new MemoryTributary())
                {
                    using (CryptoStream cryptoStream = new CryptoStream(outputStream, transform, CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(data, 0, data.Length);
                    }
                    result = outputStream.ToArray();
                }
                // Unlike the AES path, the IV is always written back, so after the first call with
                // no IV, _iv holds eight zero bytes and GetInitialVector no longer throws.
                _iv = new ProtectedBytes(dESCryptoServiceProvider.IV);
                return result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private byte[] DecryptDES(byte[] data)
        {
            // All setup sits inside the try, so a null key after Dispose, a bad key length or a
            // stream failure gives null.
            try
            {
                DESCryptoServiceProvider dESCryptoServiceProvider = new DESCryptoServiceProvider();
                dESCryptoServiceProvider.KeySize = 64;
                switch (Mode)
                {
                    case CLIQAPIEncryptionMode.ECB:
                        dESCryptoServiceProvider.Mode = CipherMode.ECB;
                        break;
                    case CLIQAPIEncryptionMode.CBC:
                        dESCryptoServiceProvider.Mode = CipherMode.CBC;
                        break;
                    default:
                        return null;
                }
                byte[] iv = ((_iv == null) ? new byte[8] : _iv.GetData());
                // As in DecryptAES, input must be a multiple of 8 bytes and any zero padding
                // remains in the result.
                dESCryptoServiceProvider.Padding = PaddingMode.None;
                using (MemoryTributary memoryTributary = new MemoryTributary())
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryTributary, dESCryptoServiceProvider.CreateDecryptor(_key.GetData(), iv), CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(data, 0, data.Length);
                        cryptoStream.Close();
                    }
                    return memoryTributary.ToArray();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        private byte[] EncryptTripleDES(byte[] data)
        {
            TripleDESCryptoServiceProvider tripleDESCryptoServiceProvider = new TripleDESCryptoServiceProvider();
            // The transform uses the key passed to CreateEncryptor, which for TripleDES must be 16
            // or 24 bytes.
            tripleDESCryptoServiceProvider.KeySize = 128;
            tripleDESCryptoServiceProvider.Padding = PaddingMode.None;
            if (data.Length % 8 != 0)
            {
                tripleDESCryptoServiceProvider.Padding = PaddingMode.Zeros;
            }
            switch (Mode)
            {
                case CLIQAPIEncryptionMode.ECB:
                    tripleDESCryptoServiceProvider.Mode = CipherMode.ECB;
                    break;
                case CLIQAPIEncryptionMode.CBC:
                    tripleDESCryptoServiceProvider.Mode = CipherMode.CBC;
                    break;
                default:
                    return null;
            }
            try
            {
                byte[] result = null;
                byte[] rgbIV = ((_iv == null) ? new byte[8] : _iv.GetData());
                ICryptoTransform transform = tripleDESCryptoServiceProvider.CreateEncryptor(_key.GetData(), rgbIV);
                tripleDESCryptoServiceProvider.IV = rgbIV;
                using (MemoryTributary outputStream = new MemoryTributary())
                {
                    using (CryptoStream cryptoStream = new CryptoStream(outputStream, transform, CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(data, 0, data.Length);
                    }
                    result = outputStream.ToArray();
                }
                // As in EncryptDES, this turns a null IV into eight zero bytes after the first
                // successful call.
                _iv = new ProtectedBytes(tripleDESCryptoServiceProvider.IV);
                return result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private byte[] DecryptTripleDES(byte[] data)
        {
            try
            {
                TripleDESCryptoServiceProvider tripleDESCryptoServiceProvider = new TripleDESCryptoServiceProvider();
                tripleDESCryptoServiceProvider.KeySize = 128;
                switch (Mode)
                {
                    case CLIQAPIEncryptionMode.ECB:
                        tripleDESCryptoServiceProvider.Mode = CipherMode.ECB;
                        break;
                    case CLIQAPIEncryptionMode.CBC:
                        tripleDESCryptoServiceProvider.Mode = CipherMode.CBC;
                        break;
                    default:
                        return null;
                }
                byte[] result = null;
                byte[] iv = ((_iv == null) ? new byte[8] : _iv.GetData());
                tripleDESCryptoServiceProvider.Padding = PaddingMode.None;
                // TripleDESCryptoServiceProvider rejects weak keys in its Key setter and
                // CreateDecryptor, so such keys take the reflection path below.
                if (TripleDES.IsWeakKey(_key.GetData()))
                {
                    // Writing the private KeyValue field stores the key without the weak-key check
                    // that the public setter performs.
                    tripleDESCryptoServiceProvider.GetType().GetField("KeyValue", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(tripleDESCryptoServiceProvider, _key.GetData());
                    // The non-public _NewEncryptor is invoked with the key, mode, IV, feedback
                    // size and a final argument of 1, and its result is the transform for this
                    // call; if the field or method is absent, the null dereference is caught and
                    // null is returned.
                    ICryptoTransform transform = tripleDESCryptoServiceProvider.GetType().GetMethod("_NewEncryptor", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(tripleDESCryptoServiceProvider, new object[5]
                    {
                    tripleDESCryptoServiceProvider.Key,
                    tripleDESCryptoServiceProvider.Mode,
                    iv,
                    tripleDESCryptoServiceProvider.FeedbackSize,
                    1
                    }) as ICryptoTransform;
                    using (MemoryTributary memoryTributary = new MemoryTributary())
                    {
                        using (CryptoStream cryptoStream = new CryptoStream(memoryTributary, transform, CryptoStreamMode.Write))
                        {
                            cryptoStream.Write(data, 0, data.Length);
                            cryptoStream.Close();
                        }
                        result = memoryTributary.ToArray();
                    }
                }
                else
                {
                    // Keys that are not weak use the public CreateDecryptor, with the same
                    // unpadded block rule as the other decrypt routines.
                    using (MemoryTributary memoryTributary2 = new MemoryTributary())
                    {
                        using (CryptoStream cryptoStream2 = new CryptoStream(memoryTributary2, tripleDESCryptoServiceProvider.CreateDecryptor(_key.GetData(), iv), CryptoStreamMode.Write))
                        {
                            cryptoStream2.Write(data, 0, data.Length);
                            cryptoStream2.Close();
                        }
                        result = memoryTributary2.ToArray();
                    }
                }
                return result;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
