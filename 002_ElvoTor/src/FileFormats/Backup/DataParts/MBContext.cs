using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.Types;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts
{
    /// <summary>
    /// Reads and writes backup files and carries the state the sections share while they are
    /// exported or restored. A file is a header (signature, format version, backup type and, for a
    /// system backup, the system number) followed by the compressed MB-XML of <see cref="MBData"/>;
    /// full backups encrypt it with AES under a key derived from the backup password. Writing and
    /// reading the content close the stream.
    /// </summary>
    public class MBContext
    {
        #region Constants

        /// <summary>
        /// First bytes of every backup file.
        /// </summary>
        public const string FileSignature = "ELVOTOR-MB";

        /// <summary>
        /// Format version written; files of a newer version are refused.
        /// </summary>
        public const byte FileVersion = 1;

        private const int SaltSize = 16;
        private const int KeyDerivationIterations = 10000;

        #endregion

        #region Constructors

        public MBContext()
        {
            BackupType = ManagerBackupType.System;
            Data = new MBData();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Kind of backup being written or restored.
        /// </summary>
        public ManagerBackupType BackupType { get; set; }

        /// <summary>
        /// Content of the backup.
        /// </summary>
        public MBData Data { get; set; }

        /// <summary>
        /// ID given to the system being restored.
        /// </summary>
        public int NewSystemID { get; set; }

        #endregion

        #region Export

        /// <summary>
        /// Reads the whole database: general data and every system.
        /// </summary>
        public void GetFullBackupContent()
        {
            BackupType = ManagerBackupType.Full;
            Data.Configuration.GetData(this);
            Data.Counters.GetData(this);
            Data.GeneralColumns.GetData(this);
            Data.HandOutInTextTemplates.GetData(this);
            Data.Systems.GetData(this);
            GetPersonPhotos();
        }

        /// <summary>
        /// Reads one system.
        /// </summary>
        public void GetSystemBackupContent(int idSystem)
        {
            BackupType = ManagerBackupType.System;
            Data.Systems.GetData(this, idSystem);
            GetPersonPhotos();
        }

        /// <summary>
        /// Writes the content read as a full backup, encrypted with the password.
        /// </summary>
        public void WriteFullBackupContent(Stream stream, ProtectedString password)
        {
            WriteHeader(stream, ManagerBackupType.Full, "");
            byte[] salt = new byte[SaltSize];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                random.GetBytes(salt);
            }
            using (Aes aes = CreateAes(password, salt))
            {
                aes.GenerateIV();
                stream.Write(salt, 0, salt.Length);
                stream.Write(aes.IV, 0, aes.IV.Length);
                using (CryptoStream cryptoStream = new CryptoStream(stream, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    WriteData(cryptoStream);
                }
            }
        }

        /// <summary>
        /// Writes the content read as a system backup.
        /// </summary>
        public void WriteSystemBackupContent(Stream stream)
        {
            WriteHeader(stream, ManagerBackupType.System, Data.Systems.Systems[0].SystemNumber);
            WriteData(stream);
        }

        #endregion

        #region Import

        /// <summary>
        /// Kind of backup the file holds, from its header.
        /// </summary>
        public ManagerBackupType GetFileTypeFromHeader(Stream stream)
        {
            string systemNumber;
            return ReadHeader(stream, out systemNumber);
        }

        /// <summary>
        /// System number of a system backup, from its header.
        /// </summary>
        public string GetSystemNumberFromHeader(Stream stream)
        {
            string systemNumber;
            if (ReadHeader(stream, out systemNumber) != ManagerBackupType.System)
                throw new InvalidDataException("Not a system backup");
            return systemNumber;
        }

        /// <summary>
        /// Reads the content of a full backup; a wrong password gives an InvalidDataException, as
        /// a damaged file does.
        /// </summary>
        public void GetRestoreFullBackupContent(Stream stream, ProtectedString password)
        {
            string systemNumber;
            if (ReadHeader(stream, out systemNumber) != ManagerBackupType.Full)
                throw new InvalidDataException("Not a full backup");
            byte[] salt = ReadBytes(stream, SaltSize);
            using (Aes aes = CreateAes(password, salt))
            {
                aes.IV = ReadBytes(stream, aes.BlockSize / 8);
                try
                {
                    using (CryptoStream cryptoStream = new CryptoStream(stream, aes.CreateDecryptor(), CryptoStreamMode.Read))
                    {
                        ReadData(cryptoStream);
                    }
                }
                catch (CryptographicException exception)
                {
                    throw new InvalidDataException("Wrong password or damaged backup", exception);
                }
            }
        }

        /// <summary>
        /// Reads the content of a system backup.
        /// </summary>
        public void GetRestoreSystemBackupContent(Stream stream)
        {
            GetSystemNumberFromHeader(stream);
            ReadData(stream);
        }

        /// <summary>
        /// Saves the content read into the database: for a full backup the general data too.
        /// </summary>
        public void RestoreSystemBackupData()
        {
            if (BackupType == ManagerBackupType.Full)
            {
                Data.Configuration.SaveData(this);
                Data.Counters.SaveData(this);
                Data.GeneralColumns.SaveData(this);
                Data.HandOutInTextTemplates.SaveData(this);
            }
            Data.Systems.SaveData(this, Data.PersonPhotos);
        }

        /// <summary>
        /// Saves the content read into the demo services.
        /// </summary>
        public void RestoreDemoData()
        {
            if (BackupType == ManagerBackupType.Full)
            {
                Data.Configuration.SaveDemoData(this);
                Data.Counters.SaveDemoData(this);
                Data.GeneralColumns.SaveDemoData(this);
                Data.HandOutInTextTemplates.SaveDemoData(this);
            }
            Data.Systems.SaveDemoData(this);
        }

        #endregion

        #region Private methods

        private void GetPersonPhotos()
        {
            IPersonsTransceiver personsTransceiver = ServiceLocator.Current.GetService<IPersonsTransceiver>();
            foreach (var system in Data.Systems.Systems)
            {
                foreach (Person person in personsTransceiver.GetPersonsBySystem(system.ID))
                {
                    if (person.Photo != null && person.Photo.Photo != null && person.Photo.Photo.Length > 0)
                    {
                        Data.PersonPhotos.Add(new PersonPhoto() { MKS = system.SystemNumber, ID = person.ID, Photo = person.Photo.Photo });
                    }
                }
            }
        }

        private static void WriteHeader(Stream stream, ManagerBackupType type, string systemNumber)
        {
            using (BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8, true))
            {
                writer.Write(Encoding.ASCII.GetBytes(FileSignature));
                writer.Write(FileVersion);
                writer.Write((byte)type);
                writer.Write(systemNumber ?? "");
            }
        }

        private static ManagerBackupType ReadHeader(Stream stream, out string systemNumber)
        {
            using (BinaryReader reader = new BinaryReader(stream, Encoding.UTF8, true))
            {
                try
                {
                    if (Encoding.ASCII.GetString(reader.ReadBytes(FileSignature.Length)) != FileSignature)
                        throw new InvalidDataException("Not a backup file");
                    byte version = reader.ReadByte();
                    if (version > FileVersion)
                        throw new NotSupportedException("Backup file version " + version + " is newer than " + FileVersion);
                    ManagerBackupType type = (ManagerBackupType)reader.ReadByte();
                    if (type != ManagerBackupType.Full && type != ManagerBackupType.System)
                        throw new InvalidDataException("Unknown backup type");
                    systemNumber = reader.ReadString();
                    return type;
                }
                catch (EndOfStreamException exception)
                {
                    throw new InvalidDataException("Backup header is incomplete", exception);
                }
            }
        }

        private void WriteData(Stream stream)
        {
            using (GZipStream zipStream = new GZipStream(stream, CompressionMode.Compress))
            {
                new XmlSerializer(typeof(MBData)).Serialize(zipStream, Data);
            }
        }

        private void ReadData(Stream stream)
        {
            using (GZipStream zipStream = new GZipStream(stream, CompressionMode.Decompress))
            {
                try
                {
                    Data = (MBData)new XmlSerializer(typeof(MBData)).Deserialize(zipStream);
                }
                catch (InvalidOperationException exception)
                {
                    throw new InvalidDataException("Backup content is damaged", exception);
                }
            }
        }

        private static Aes CreateAes(ProtectedString password, byte[] salt)
        {
            Aes aes = Aes.Create();
            using (Rfc2898DeriveBytes keyDerivation = new Rfc2898DeriveBytes(password.GetData(), salt, KeyDerivationIterations))
            {
                aes.Key = keyDerivation.GetBytes(32);
            }
            return aes;
        }

        private static byte[] ReadBytes(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n == 0)
                    throw new InvalidDataException("Backup file is incomplete");
                read += n;
            }
            return buffer;
        }

        #endregion
    }
}
