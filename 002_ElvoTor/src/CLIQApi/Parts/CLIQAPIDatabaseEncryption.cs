/*
 * Fetches a database encryption key for a system, system key and file from the lock through
 * Transceiver, and decrypts it with the Ksys key from settings. It then checks the plain key
 * against the MAC from the file's random modifier record, and XORs the modifier into the key. Only
 * then is the key returned. CheckMAC throws on any mismatch, so a key is never returned unless the
 * check passed.
 */
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.Base;
using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils.Encryption;
using ElvoTor.Utils.Arrays;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;
using System;

namespace ElvoTor.CLIQApi.Parts
{
    public class CLIQAPIDatabaseEncryption : CLIQAPIBase, ICLIQAPIDatabaseEncryption
    {
        private ICLIQAPISettings settings;

        /// <summary>
        /// Resolved through the service locator on first use and cached in the field, so every
        /// later read reuses the same settings instance.
        /// </summary>
        private ICLIQAPISettings Settings => settings ?? (settings = ServiceLocator.Current.GetService<ICLIQAPISettings>());

        public ProtectedBytes GetDatabaseEncryptionKey(int idSystem, int idSystemKey, int idFile)
        {
            ProtectedBytes databaseEncryptionKeyFromLock = null;
            try
            {
                databaseEncryptionKeyFromLock = Transceiver.GetCryptoKey(idSystem, idSystemKey, idFile);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                // The original exception is kept as the inner exception after being logged, so
                // callers still reach the transport failure.
                throw new Exception(string.Empty, ex);
            }
            
            CLIQAPIEncrypter encrypter = null;
            // Both branches key the cipher with Ksys, but AES runs in CBC mode while TripleDES
            // runs in ECB mode.
            if (Settings.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
            {
                encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, Settings.Ksys.GetData());
            }
            if(Settings.EncryptionMethod == CLIQAPIEncryptionMethod.TripleDES)
            {
                encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.TripleDES, CLIQAPIEncryptionMode.ECB, Settings.Ksys.GetData());
            }

            var databaseEncryptionKeyPlainText = new ProtectedBytes(encrypter.Decrypt(databaseEncryptionKeyFromLock.GetData()));

            CLIQAPIRandomModifierInformation mod = null;
            try
            {
                mod = Transceiver.GetRandomModifier(idSystem, idFile);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                throw new Exception(string.Empty, ex);
            }
            // The decrypted key itself serves as the MAC key, and this check must pass before the
            // modifier is mixed in.
            CheckMAC(databaseEncryptionKeyPlainText, mod.MAC);

            var databaseEncryptionKeyPlainTextValue = databaseEncryptionKeyPlainText.GetData();
            var randomModifierValue = mod.KeyModifier.GetData();
            // 1 << 4 is 16, so only the first 16 bytes change, and both arrays need at least 16
            // bytes. For example, key byte 0x0F XOR modifier byte 0xFF gives 0xF0.
            for (int i = 0; i < 1 << 4; i++)
            {
                databaseEncryptionKeyPlainTextValue[i] ^= randomModifierValue[i];
            }
            var result = new ProtectedBytes(databaseEncryptionKeyPlainTextValue);
            return result;
        }

        /// <summary>
        /// Gets the expected MAC by encrypting a zero-filled, block-sized array under
        /// MACCalculated, then compares it byte by byte with MACReceived.
        /// </summary>
        private void CheckMAC(ProtectedBytes MACCalculated, ProtectedBytes MACReceived)
        {
            try
            {
                byte[] ivArr = new byte[0];
                CLIQAPIEncrypter encrypter = null;
                var length = 0x10;
                if (Settings.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
                {
                    ivArr = new byte[0x10];
                    encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, MACCalculated.GetData());
                    length = 0x10;
                }

                if (Settings.EncryptionMethod == CLIQAPIEncryptionMethod.TripleDES)
                {
                    ivArr = new byte[0x8];
                    // For TripleDES only the first 8 key bytes are used, as a single DES key in
                    // CBC mode.
                    var MACreceivedArr = (new ArrayUtils()).Slice(MACCalculated.GetData(), 0, 0x8);
                    encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.DES, CLIQAPIEncryptionMode.CBC, MACreceivedArr);
                    length = 0x8;
                }

                var encryptedIv = encrypter.Encrypt(ivArr);
                
                var MACReceivedArr = MACReceived.GetData();
                // Only the first length bytes are compared, 16 for AES and 8 for TripleDES. Any
                // extra bytes in the received MAC are ignored.
                for (int i = 0; i < length; i++)
                {
                    if (MACReceivedArr[i] != encryptedIv[i])
                    {
                        throw new Exception();
                    }
                }
            }
            catch
            {
                // Every failure in the try block, whether a mismatch, a short array or a cipher
                // error, ends up as this one message without the inner exception.
                throw new Exception("Unable to check MAC for database encryption launch code.");
            } 
        }
    }
}
