/*
 * Keeps one supervisor entry per system in an XML file beside the executable, with each password
 * protected by the Windows data protection API for the local machine. Every change loads the whole
 * list, edits it and writes it back. For backup files, a password is moved from that machine
 * protection to AES under a key derived from a fixed text, and back again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Utils.Users
{
    /// <summary>
    /// The file, in the program's folder, that keeps the password of each system's supervisor,
    /// protected for the machine. A backup copy of the file is made while a full backup is
    /// restored. In backup files the password goes encrypted with the backup key below.
    /// </summary>
    public class SupervisorPasswordFileManager
    {
        #region Constants

        private const string PASSWORD_FILE_NAME = "SupervisorPasswords.dat";
        private const string BACKUP_FILE_EXTENSION = ".bak";
        private const string BACKUP_KEY = "ElvoTor.SupervisorPassword.Backup";

        #endregion

        #region Properties

        private string FilePath => Path.Combine(ServiceLocator.Current.GetService<ILocationManager>().GetExeLocation(), PASSWORD_FILE_NAME);

        private string BackupFilePath => FilePath + BACKUP_FILE_EXTENSION;

        #endregion

        #region Public methods

        public bool ExistsPasswordFile()
        {
            return File.Exists(FilePath);
        }

        public bool ExistsBackupSupervisorPasswordFile()
        {
            return File.Exists(BackupFilePath);
        }

        public void BackupSupervisorPasswordFile()
        {
            // Overwrites an earlier backup, and throws if the password file does not exist.
            File.Copy(FilePath, BackupFilePath, true);
        }

        public void RestoreBackupSupervisorPasswordFile()
        {
            // The backup replaces the password file and is then removed, so each backup can be
            // restored once; this throws if no backup exists.
            File.Copy(BackupFilePath, FilePath, true);
            File.Delete(BackupFilePath);
        }

        public void DeleteBackupSupervisorPasswordFile()
        {
            File.Delete(BackupFilePath);
        }

        /// <summary>
        /// Keeps the supervisor's password of the system, replacing the one kept before.
        /// </summary>
        public void AddSupervisorInfo(int idSystem, string systemNumber, string userName, byte[] password)
        {
            List<SupervisorInfo> infos = Load();
            // Removing first keeps at most one entry per system, and the new entry goes to the end
            // of the list.
            infos.RemoveAll(info => info.IDSystem == idSystem);
            // The password is protected for the local machine, so the stored bytes can only be
            // unprotected on this machine.
            infos.Add(new SupervisorInfo()
            {
                IDSystem = idSystem,
                SystemNumber = systemNumber,
                UserName = userName,
                Password = ProtectedData.Protect(password, null, DataProtectionScope.LocalMachine)
            });
            Save(infos);
        }

        public void RemoveSupervisorInfo(int idSystem)
        {
            if (!ExistsPasswordFile())
            {
                return;
            }
            List<SupervisorInfo> infos = Load();
            infos.RemoveAll(info => info.IDSystem == idSystem);
            Save(infos);
        }

        /// <summary>
        /// The supervisor's password of the system encrypted for a backup file, or null when none
        /// is kept.
        /// </summary>
        public byte[] EncryptSupervisorPasswordForBackup(int idSystem)
        {
            SupervisorInfo supervisorInfo = ExistsPasswordFile() ? Load().FirstOrDefault(info => info.IDSystem == idSystem) : null;
            if (supervisorInfo == null)
            {
                return null;
            }
            // The machine-protected bytes are unprotected first and then encrypted with the backup
            // key, so the result no longer depends on this machine's protection.
            byte[] password = ProtectedData.Unprotect(supervisorInfo.Password, null, DataProtectionScope.LocalMachine);
            return Transform(password, true);
        }

        /// <summary>
        /// Gives back the plain password, the form AddSupervisorInfo takes; bytes encrypted under
        /// another key normally fail the padding check with a cryptographic exception.
        /// </summary>
        public byte[] DecryptSupervisorPasswordFromBackup(byte[] data)
        {
            return Transform(data, false);
        }

        #endregion

        #region Private methods

        private List<SupervisorInfo> Load()
        {
            // A missing file reads as an empty list, so the first AddSupervisorInfo creates the
            // file.
            if (!ExistsPasswordFile())
            {
                return new List<SupervisorInfo>();
            }
            using (FileStream stream = File.OpenRead(FilePath))
            {
                return (List<SupervisorInfo>)new XmlSerializer(typeof(List<SupervisorInfo>)).Deserialize(stream);
            }
        }

        private void Save(List<SupervisorInfo> infos)
        {
            using (FileStream stream = File.Create(FilePath))
            {
                new XmlSerializer(typeof(List<SupervisorInfo>)).Serialize(stream, infos);
            }
        }

        private static byte[] Transform(byte[] data, bool encrypt)
        {
            // The password and the salt both come from BACKUP_KEY, with 1000 iterations, so every
            // call derives the same bytes and encryption and decryption match.
            using (Rfc2898DeriveBytes keyDerivation = new Rfc2898DeriveBytes(BACKUP_KEY, Encoding.UTF8.GetBytes(BACKUP_KEY), 1000))
            using (Aes aes = Aes.Create())
            {
                aes.Key = keyDerivation.GetBytes(32);
                // The IV is the next 16 bytes of the same derivation after the 32-byte key, so it
                // is also identical on every call; the Aes defaults for mode and padding apply.
                aes.IV = keyDerivation.GetBytes(16);
                using (ICryptoTransform transform = encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor())
                {
                    return transform.TransformFinalBlock(data, 0, data.Length);
                }
            }
        }

        #endregion
    }
}
