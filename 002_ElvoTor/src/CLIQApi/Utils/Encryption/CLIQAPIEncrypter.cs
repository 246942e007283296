using System;
using System.Security.Cryptography;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Arrays;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Utils.Encryption
{
    public class CLIQAPIEncrypter : IDisposable
    {
        private CLIQAPIEncryptionMode _mode;

        private ProtectedBytes _key;

        private ProtectedBytes _iv;

        private CLIQAPIEncryptionMethod _method = CLIQAPIEncryptionMethod.AES;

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

        public byte[] Encrypt(byte[] data)
        {
            SymmetricAlgorithm algorithm = CreateAlgorithm();
            if (algorithm == null)
            {
                return null;
            }
            algorithm.Padding = (data.Length % (algorithm.BlockSize / 8) != 0) ? PaddingMode.Zeros : PaddingMode.None;
            try
            {
                byte[] rgbIV = ((_iv == null) ? new byte[algorithm.BlockSize / 8] : _iv.GetData());
                byte[] result = Transform(algorithm.CreateEncryptor(_key.GetData(), rgbIV), data);
                if (_iv != null || Method != CLIQAPIEncryptionMethod.AES)
                {
                    _iv = new ProtectedBytes(rgbIV);
                }
                return result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public byte[] Decrypt(byte[] data)
        {
            SymmetricAlgorithm algorithm = CreateAlgorithm();
            if (algorithm == null)
            {
                return null;
            }
            algorithm.Padding = PaddingMode.None;
            try
            {
                byte[] iv = ((_iv == null) ? new byte[algorithm.BlockSize / 8] : _iv.GetData());
                ICryptoTransform transform;
                if (Method == CLIQAPIEncryptionMethod.TripleDES && TripleDES.IsWeakKey(_key.GetData()))
                {
                    algorithm.GetType().GetField("KeyValue", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(algorithm, _key.GetData());
                    transform = algorithm.GetType().GetMethod("_NewEncryptor", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(algorithm, new object[5]
                    {
                    algorithm.Key,
                    algorithm.Mode,
                    iv,
                    algorithm.FeedbackSize,
                    1
                    }) as ICryptoTransform;
                }
                else
                {
                    transform = algorithm.CreateDecryptor(_key.GetData(), iv);
                }
                return Transform(transform, data);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public void SetInitialVector(byte[] newIV)
        {
            _iv = new ProtectedBytes(newIV);
        }

        public byte[] GetInitialVector()
        {
            return _iv.GetData();
        }

        public void SetMode(CLIQAPIEncryptionMode mode)
        {
            _mode = mode;
        }

        public void Dispose()
        {
            _key = null;
            _iv = null;
        }

        /// <summary>
        /// The cipher of the method, in the mode set; null for a mode it does not know.
        /// </summary>
        private SymmetricAlgorithm CreateAlgorithm()
        {
            SymmetricAlgorithm algorithm;
            switch (Method)
            {
                case CLIQAPIEncryptionMethod.AES:
                    algorithm = new RijndaelManaged { KeySize = 128 };
                    break;
                case CLIQAPIEncryptionMethod.DES:
                    algorithm = new DESCryptoServiceProvider { KeySize = 64 };
                    break;
                case CLIQAPIEncryptionMethod.TripleDES:
                    algorithm = new TripleDESCryptoServiceProvider { KeySize = 128 };
                    break;
                default:
                    return null;
            }
            switch (Mode)
            {
                case CLIQAPIEncryptionMode.ECB:
                    algorithm.Mode = CipherMode.ECB;
                    return algorithm;
                case CLIQAPIEncryptionMode.CBC:
                    algorithm.Mode = CipherMode.CBC;
                    return algorithm;
                default:
                    return null;
            }
        }

        private static byte[] Transform(ICryptoTransform transform, byte[] data)
        {
            using (MemoryTributary outputStream = new MemoryTributary())
            {
                using (CryptoStream cryptoStream = new CryptoStream(outputStream, transform, CryptoStreamMode.Write))
                {
                    cryptoStream.Write(data, 0, data.Length);
                }
                return outputStream.ToArray();
            }
        }
    }
}
