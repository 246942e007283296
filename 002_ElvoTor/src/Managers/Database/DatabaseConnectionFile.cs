using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using ElvoTor.Managers.Database.DataModel;
using ElvoTor.Managers.Locations.Interfaces;

namespace ElvoTor.Managers.Database
{
    /// <summary>
    /// The file, in the program's folder, that keeps the database connection information, each
    /// value protected for the current user
    /// </summary>
    public class DatabaseConnectionFile
    {
        #region Constants
        private const string DATABASE_CONNECTION_FILE_NAME = "DatabaseConnection.dat";
        #endregion

        #region Private fields
        private readonly ILocationManager _locationManager;
        #endregion

        #region Public constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="locationManager">The location manager that gives the file's folder</param>
        public DatabaseConnectionFile(ILocationManager locationManager)
        {
            _locationManager = locationManager;
        }

        #endregion

        #region Properties
        /// <summary>
        /// The path of the file
        /// </summary>
        private string FilePath
        {
            get
            {
                return Path.Combine(_locationManager.GetExeLocation(), DATABASE_CONNECTION_FILE_NAME);
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Check if the file exists
        /// </summary>
        /// <returns>If the file exists</returns>
        public bool ExistsDatabaseConnectionFile()
        {
            return File.Exists(FilePath);
        }

        /// <summary>
        /// Load the database connection information from the file
        /// </summary>
        /// <returns>The database connection information</returns>
        public DatabaseConnectionInformation LoadDatabaseConnectionFile()
        {
            DatabaseConnectionFileData fileData;

            using (FileStream stream = File.OpenRead(FilePath))
            {
                fileData = (DatabaseConnectionFileData)new XmlSerializer(typeof(DatabaseConnectionFileData)).Deserialize(stream);
            }

            return new DatabaseConnectionInformation(Unprotect(fileData.ServerName), Unprotect(fileData.DatabaseName), Unprotect(fileData.Username), Unprotect(fileData.Password), Unprotect(fileData.Port));
        }

        /// <summary>
        /// Write the database connection information to the file
        /// </summary>
        /// <param name="databaseConnectionInformation">The database connection information</param>
        public void GenerateDatabaseConnectionFile(DatabaseConnectionInformation databaseConnectionInformation)
        {
            DatabaseConnectionFileData fileData = new DatabaseConnectionFileData()
            {
                ServerName = Protect(databaseConnectionInformation.ServerName.GetData()),
                DatabaseName = Protect(databaseConnectionInformation.DatabaseName.GetData()),
                Username = Protect(databaseConnectionInformation.Username.GetData()),
                Password = Protect(databaseConnectionInformation.Password.GetData()),
                Port = Protect(databaseConnectionInformation.Port.GetData())
            };

            using (FileStream stream = File.Create(FilePath))
            {
                new XmlSerializer(typeof(DatabaseConnectionFileData)).Serialize(stream, fileData);
            }
        }
        #endregion

        #region Private methods
        private static byte[] Protect(string value)
        {
            return ProtectedData.Protect(Encoding.UTF8.GetBytes(value ?? ""), null, DataProtectionScope.CurrentUser);
        }

        private static string Unprotect(byte[] value)
        {
            return Encoding.UTF8.GetString(ProtectedData.Unprotect(value, null, DataProtectionScope.CurrentUser));
        }
        #endregion
    }
}
