using ElvoTor.Managers.Base;
using ElvoTor.Managers.Locations.Interfaces;
using System;
using System.IO;

namespace ElvoTor.Managers.Locations
{
    /// <summary>
    /// Gives the program's folders: the files shipped with the program beside the executable, the
    /// program's own data under the user's application data, and the backups under the user's
    /// documents. Each data folder is created when asked for.
    /// </summary>
    public class LocationManager : ManagerBase, ILocationManager
    {
        #region CONSTANTS

        private const string PROGRAM_FOLDER = "ElvoTor";

        private const string LANGUAGES_FOLDER = "Languages";

        private const string TEMPLATES_FOLDER = "Templates";

        private const string THIRD_PARTY_LICENSES_FOLDER = "3rdPartyLicenses";

        private const string LOGS_FOLDER = "Logs";

        private const string BACKUPS_FOLDER = "Backups";

        private const string AUTOMATIC_BACKUPS_FOLDER = "Automatic";

        private const string CERTIFICATES_FOLDER = "Certificates";

        private const string CONTROLLER_UPDATES_FOLDER = "ControllerUpdates";

        #endregion

        #region METHODS

        /// <summary>
        /// Folder of the executable.
        /// </summary>
        public string GetExeLocation()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }

        /// <summary>
        /// Folder of the language files shipped with the program.
        /// </summary>
        public string GetLanguagesLocation()
        {
            return Path.Combine(GetExeLocation(), LANGUAGES_FOLDER);
        }

        /// <summary>
        /// Folder of the person import templates shipped with the program.
        /// </summary>
        public string GetPersonTemplatesLocation()
        {
            return Path.Combine(GetExeLocation(), TEMPLATES_FOLDER);
        }

        /// <summary>
        /// Folder of the third-party licences shipped with the program.
        /// </summary>
        public string Get3rdPartyLicensesLocation()
        {
            return Path.Combine(GetExeLocation(), THIRD_PARTY_LICENSES_FOLDER);
        }

        /// <summary>
        /// Folder of the log files.
        /// </summary>
        public string GetLogsLocation()
        {
            return GetFolder(GetDataLocation(), LOGS_FOLDER);
        }

        /// <summary>
        /// The user's documents folder.
        /// </summary>
        public string GetMyDocumentsLocation()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        }

        /// <summary>
        /// Folder of the backups.
        /// </summary>
        public string GetBackupLocation()
        {
            return GetFolder(Path.Combine(GetMyDocumentsLocation(), PROGRAM_FOLDER), BACKUPS_FOLDER);
        }

        /// <summary>
        /// Folder of the automatic backups.
        /// </summary>
        public string GetAutomaticBackupLocation()
        {
            return GetFolder(GetBackupLocation(), AUTOMATIC_BACKUPS_FOLDER);
        }

        /// <summary>
        /// Folder of the remote controllers' certificates.
        /// </summary>
        public string GetRemoteCertificatesLocation()
        {
            return GetFolder(GetDataLocation(), CERTIFICATES_FOLDER);
        }

        /// <summary>
        /// Folder where the controller software updates are downloaded.
        /// </summary>
        public string GetControllerDownloadUpdateFileLocation()
        {
            return GetFolder(GetDataLocation(), CONTROLLER_UPDATES_FOLDER);
        }

        #region PRIVATES

        private string GetDataLocation()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), PROGRAM_FOLDER);
        }

        private string GetFolder(string parent, string folder)
        {
            string path = Path.Combine(parent, folder);

            Directory.CreateDirectory(path);

            return path;
        }

        #endregion

        #endregion
    }
}
