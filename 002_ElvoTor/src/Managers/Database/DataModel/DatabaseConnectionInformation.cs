using ElvoTor.Utils.Security;

namespace ElvoTor.Managers.Database.DataModel
{
    /// <summary>
    /// The settings of the connection to the database server
    /// </summary>
    public class DatabaseConnectionInformation
    {
        #region Public constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="serverName">The server name</param>
        /// <param name="databaseName">The database name</param>
        /// <param name="username">The username</param>
        /// <param name="password">The password</param>
        /// <param name="port">The port</param>
        public DatabaseConnectionInformation(string serverName, string databaseName, string username, string password, string port)
        {
            ServerName = new ProtectedString(serverName);
            DatabaseName = new ProtectedString(databaseName);
            Username = new ProtectedString(username);
            Password = new ProtectedString(password);
            Port = new ProtectedString(port);
        }

        #endregion

        #region Properties
        /// <summary>
        /// The server name
        /// </summary>
        public ProtectedString ServerName { get; private set; }

        /// <summary>
        /// The database name
        /// </summary>
        public ProtectedString DatabaseName { get; private set; }

        /// <summary>
        /// The username
        /// </summary>
        public ProtectedString Username { get; private set; }

        /// <summary>
        /// The password
        /// </summary>
        public ProtectedString Password { get; private set; }

        /// <summary>
        /// The port
        /// </summary>
        public ProtectedString Port { get; private set; }
        #endregion
    }
}
