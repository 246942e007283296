using System;
using System.Transactions;
using ElvoTor.Utils;
using ElvoTor.Managers.Database.DataModel;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Base;
using ElvoTor.Managers.Database.SQLServer;
using System.Data.SqlClient;
using System.Reflection;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.Logs.Interfaces;

namespace ElvoTor.Managers.Database
{
  /// <summary>
  /// Database manager
  /// </summary>
  public class DatabaseManager : ManagerBase, IDatabaseManager
  {
    #region Private fields
    /// <summary>
    /// The field is static, so every DatabaseManager instance shares the same connection
    /// information once it is loaded or set.
    /// </summary>
    static private DatabaseConnectionInformation _databaseConnectionInformation;
    private ILocationManager _locationManager;
    private ILogManager _logManager;
    #endregion

    #region Public constructors

    /// <summary>
    /// Default constructor
    /// </summary>
    public DatabaseManager() : base()
    {
    }

    #endregion

    #region Properties  
    /// <summary>
    /// Gets or sets the database connection information
    /// </summary>
    public DatabaseConnectionInformation DatabaseConnectionInformation
    {
      get
      {
        return _databaseConnectionInformation;
      }
      set
      {
        // The new value is stored before the file is written, so it is used even if saving fails.
        _databaseConnectionInformation = value;

        // save file data
        if (value != null)
        {
          // Only non-null values are written to the connection file. Setting null clears the
          // in-memory value but leaves the file unchanged.
          DatabaseConnectionFile dbConnectionFile = new DatabaseConnectionFile(LocationManager);
          dbConnectionFile.GenerateDatabaseConnectionFile(_databaseConnectionInformation);
        }
      }
    }

    /// <summary>
    /// Return the location manager
    /// </summary>
    private ILocationManager LocationManager
    {
      get
      {
        if (_locationManager == null)
        {
          // The service is resolved lazily on first use rather than in the constructor.
          _locationManager = ServiceLocator.Current.GetService<ILocationManager>();
        }
        return _locationManager;
      }
    }

    /// <summary>
    /// Return the log manager
    /// </summary>
    private ILogManager LogManager
    {
      get
      {
        if (_logManager == null)
        {
          _logManager = ServiceLocator.Current.GetService<ILogManager>();
        }
        return _logManager;
      }
    }
    #endregion

    #region Public methods
    /// <summary>
    /// Check if server exists
    /// </summary>
    /// <returns>If server exists</returns>
    public bool ExistsServer()
    {
      bool exists;

      try
      {
        // The connection is opened inside GenerateMasterDatabaseConnection. Reaching this line
        // means the server answered.
        using (IDatabaseConnection connection = GenerateMasterDatabaseConnection(false))
        {
          exists = true;
        }

      }
      catch (Exceptions.DatabaseManagerConnectionCannotBeOpenedException)
      {
        // FirstTime connection
        try
        {
          // The retry uses the maintenance path, which connects to "SAED" when the configured
          // server is ".".
          using (IDatabaseConnection connection = GenerateMasterDatabaseConnection(true))
          {
            DatabaseConnectionInformation dbConnectionInfo = GetDatabaseConnectionInfo();
            // When the retry succeeds on server ".", the server name is saved as "SAED". The setter writes it to
            // the connection file, so later connections use it directly.
            if (dbConnectionInfo.ServerName.GetData() == ".")
            {
              DatabaseConnectionInformation newDbConnectionInfo = new DatabaseConnectionInformation("SAED", dbConnectionInfo.DatabaseName.GetData(), dbConnectionInfo.Username.GetData(), dbConnectionInfo.Password.GetData(), dbConnectionInfo.Port.GetData());
              this.DatabaseConnectionInformation = newDbConnectionInfo;
            }
            exists = true;
          }
        }
        catch (Exceptions.DatabaseManagerConnectionCannotBeOpenedException)
        {
          // Failing on both the configured server and the maintenance server means the server is
          // treated as missing.
          exists = false;
        }
      }

      return exists;
    }

    /// <summary>
    /// Check if database exists
    /// </summary>
    /// <returns>If database exists</returns>
    /// <exception cref="Exceptions.DatabaseManagerErrorCheckingDatabaseExistsException">Error checking database exists</exception>
    public bool ExistsDatabase()
    {
      bool exists;

      try
      {
        // This connects using the configured database name. If that database does not exist, the
        // open fails and the method returns false through the catch below.
        using (IDatabaseConnection connection = GenerateDatabaseConnection(true))
        {
          // The name is passed as a parameter, not concatenated into the SQL.
          IDatabaseQuery databaseQuery = connection.CreateQuery("SELECT database_id FROM sys.databases WHERE Name = @DatabaseName");
          databaseQuery.AddParameter("DatabaseName", Types.DatabaseParameterFieldType.String, _databaseConnectionInformation.DatabaseName.GetData());
          exists = databaseQuery.ExecuteQuery().HasRows();
        }
      }
      catch (Exceptions.DatabaseManagerConnectionCannotBeOpenedException)
      {
        exists = false;
      }
      catch (Exception ex)
      {
        // Any other failure is wrapped with the database name, so the caller can tell a failed
        // check from a missing database.
        throw new Exceptions.DatabaseManagerErrorCheckingDatabaseExistsException(_databaseConnectionInformation.DatabaseName.GetData(), ex);
      }

      return exists;
    }

    /// <summary>
    /// Create database
    /// </summary>
    /// <exception cref="Exceptions.DatabaseManagerErrorCreatingDatabaseException">Error creating database</exception>
    public void CreateDatabase()
    {
      try
      {
        using (IDatabaseConnection connection = GenerateMasterDatabaseConnection(false))
        {
          // The name is bracket-quoted, and any "]" is doubled so it cannot end the identifier
          // early. For example, "a]b" becomes [a]]b].
          int rowsAffected = connection.CreateQuery("CREATE DATABASE [" + _databaseConnectionInformation.DatabaseName.GetData().Replace("]", "]]") + "]").Execute();
        }
      }
      catch (Exceptions.DatabaseManagerConnectionCannotBeOpenedException ex)
      {
        // Connection failures are rethrown unwrapped, so callers can tell an unreachable server
        // from a failed CREATE.
        throw ex;
      }
      catch (Exception ex)
      {
        throw new Exceptions.DatabaseManagerErrorCreatingDatabaseException(_databaseConnectionInformation.DatabaseName.GetData(), ex);
      }
    }

    /// <summary>
    /// Check if table exists
    /// </summary>
    /// <param name="tableName">Table name</param>
    /// <returns>If the table exists</returns>
    /// <exception cref="Exceptions.DatabaseManagerErrorCheckingTableExistsException">Error checking table exists</exception>
    public bool ExistsTable(string tableName)
    {
      try
      {
        using (IDatabaseConnection connection = GenerateDatabaseConnection(true))
        {
          // The return happens inside the using block, so the connection is disposed before the
          // caller receives the result.
          return connection.ExistsTable(tableName);
        }
      }
      catch (Exception ex)
      {
        throw new Exceptions.DatabaseManagerErrorCheckingTableExistsException(tableName, ex);
      }
    }

    /// <summary>
    /// Create DBUpdates schema, table and stored procedures
    /// </summary>
    public void GenerateDBUpdatesInfrastructure()
    {
      // Both statements fail if the schema or table already exists. Call this only when the
      // DBUpdates infrastructure is absent.
      using (IDatabaseConnection connection = GenerateDatabaseConnection(true))
      {
        int rowsAffected = connection.CreateQuery("Create schema [DBUpdates]").Execute();
        // DBUpdateId is the primary key, so recording the same update twice fails. Date defaults
        // to UTC.
        rowsAffected = connection.CreateQuery("CREATE TABLE [DBUpdates].[DBUpdatesApplied] ([DBUpdateId] INT CONSTRAINT [PK_DBUpdatesApplied] PRIMARY KEY NOT NULL , [Description] NVARCHAR(150) NULL , [Date] DATETIME NOT NULL DEFAULT(GetUTCDate()))").Execute();
      }
    }

    /// <summary>
    /// Disable index
    /// </summary>
    /// <param name="indexName">Index name</param>
    /// <param name="tableName">Table name</param>
    public void DisableIndex(string indexName, string tableName)
    {
      using (IDatabaseConnection connection = GenerateDatabaseConnection(true))
      {
        // The index and table names are inserted as given. The caller must pass them already
        // quoted if they need brackets.
        int rowsAffected = connection.CreateQuery("ALTER INDEX " + indexName + " ON " + tableName + " DISABLE").Execute();
      }
    }

    /// <summary>
    /// Enable index
    /// </summary>
    /// <param name="indexName">Index name</param>
    /// <param name="tableName">Table name</param>
    public void EnableIndex(string indexName, string tableName)
    {
      using (IDatabaseConnection connection = GenerateDatabaseConnection(true))
      {
        // REBUILD is what re-enables an index disabled with ALTER INDEX ... DISABLE.
        int rowsAffected = connection.CreateQuery("ALTER INDEX " + indexName + " ON " + tableName + " REBUILD").Execute();
      }
    }

    /// <summary>
    /// Get highest DB update applied
    /// </summary>
    /// <returns>The highest DB update applied</returns>
    public int GetHighestDBUpdateApplied()
    {
      int dbUpdateApplied = 0;

      using (IDatabaseConnection connection = GenerateDatabaseConnection(true))
      {
        // MAX over an empty table returns one row holding NULL, not zero rows. NULL arrives as
        // DBNull and leaves the result at 0.
        object objResult = connection.CreateQuery("SELECT MAX(DBUpdateId) FROM [DBUpdates].[DBUpdatesApplied]").ExecuteQuery().GetObject(0);
        if (objResult != DBNull.Value)
        {
          dbUpdateApplied = Convert.ToInt32(objResult);
        }
      }

      return dbUpdateApplied;
    }

    /// <summary>
    /// Check if a specific DB update has been applied
    /// </summary>
    /// <param name="id">The DB update id</param>
    /// <param name="connection">The connection</param>
    /// <returns>If the DBUpdate has been applied</returns>
    public bool IsDBUpdateApplied(int id, IDatabaseConnection connection)
    {
      bool dbUpdateApplied = false;

      // DBUpdateId is the primary key, so the count can only be 0 or 1.
      if (connection.CreateQuery("SELECT * FROM [DBUpdates].[DBUpdatesApplied] WHERE [DBUpdateId] = " + id).ExecuteQuery().CountRows() == 1)
      {
        dbUpdateApplied = true;
      }

      return dbUpdateApplied;
    }

    /// <summary>
    /// Check if a specific DB update has been applied
    /// </summary>
    /// <param name="id">The DB update id</param>
    /// <returns>If the DBUpdate has been applied</returns>
    public bool IsDBUpdateApplied(int id)
    {
      bool dbUpdateApplied = false;

      // This overload opens and disposes its own connection. The other overload uses the caller's
      // connection, so it can run inside the caller's transaction.
      using (IDatabaseConnection connection = GenerateDatabaseConnection(true))
      {
        if (connection.CreateQuery("SELECT * FROM [DBUpdates].[DBUpdatesApplied] WHERE [DBUpdateId] = " + id).ExecuteQuery().CountRows() == 1)
        {
          dbUpdateApplied = true;
        }
        return dbUpdateApplied;
      }
    }

    /// <summary>
    /// Generates DatabaseConnection depending on configuration
    /// </summary>
    /// <returns>Database connection</returns>
    public IDatabaseConnection GenerateDatabaseConnection(bool openConnection)
    {
      // Define the DB connection
      DatabaseConnectionInformation dbConnectionInfo = GetDatabaseConnectionInfo();
      // Every call builds a new connection from the cached or file-loaded information. The caller
      // owns it and must dispose it.
      IDatabaseConnection connection = new SQLServerDatabaseConnection(BuildConnectionString(dbConnectionInfo.ServerName.GetData(), dbConnectionInfo.DatabaseName.GetData(), dbConnectionInfo.Username.GetData(), dbConnectionInfo.Password.GetData(), dbConnectionInfo.Port.GetData()));
      // Open connection if needed
      if (openConnection)
      {
        connection.Open();
      }

      return connection;
    }

    /// <summary>
    /// Generate a transaction scope
    /// </summary>
    /// <returns>A transaction scope</returns>
    public TransactionScope GenerateTransactionScope()
    {
      // MaximumTimeout gives long update runs the longest timeout the TransactionManager allows.
      TransactionOptions options = new TransactionOptions()
      {
        IsolationLevel = IsolationLevel.ReadCommitted,
        Timeout = TransactionManager.MaximumTimeout
      };
      return new TransactionScope(TransactionScopeOption.Required, options);
    }

    /// <summary>
    /// Generate a transaction scope
    /// </summary>
    /// <returns>A transaction scope</returns>
    public TransactionScope GenerateAsyncTransactionScope()
    {
      TransactionOptions options = new TransactionOptions()
      {
        IsolationLevel = IsolationLevel.ReadCommitted,
        Timeout = TimeSpan.FromMinutes(60)
      };

      // These private static fields of TransactionManager are overwritten through reflection,
      // which sets the process-wide maximum transaction timeout to 60 minutes. This affects every
      // later scope in the process, not only this one.
      SetStaticField("_cachedMaxTimeout", true);
      SetStaticField("_maximumTimeout", TimeSpan.FromMinutes(60));

      // RequiresNew always starts a separate transaction. Async flow lets the ambient transaction
      // follow await continuations.
      return new TransactionScope(TransactionScopeOption.RequiresNew, options, TransactionScopeAsyncFlowOption.Enabled);
    }

    private void SetStaticField(string fieldName, object value)
    {
      // GetField returns null if the runtime has no field with this name, and SetValue would then
      // throw NullReferenceException.
      typeof(TransactionManager).GetField(fieldName, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
    }

    /// <summary>
    /// Save the DB update applied to database
    /// </summary>
    /// <param name="connection">The database connection in use</param>
    /// <param name="idDBUpdate">The DBUpdate id</param>
    /// <param name="dbUpdateDescription">The DBUDpdate description</param>
    /// <exception cref="Exceptions.DatabaseManagerSaveDBUpdateAppliedException">Exception saving DB update applied</exception>
    public void SaveDBUpdatedApplied(IDatabaseConnection connection, int idDBUpdate, string dbUpdateDescription)
    {
      try
      {
        // The caller's connection is opened here before the insert.
        connection.Open();
        IDatabaseQuery databaseQuery = connection.CreateQuery("INSERT INTO [DBUpdates].[DBUpdatesApplied] (DBUpdateId, Description, Date) VALUES (@Id, @Description, @Date)");
        IDatabaseQuery id = databaseQuery.AddParameter("Id", Types.DatabaseParameterFieldType.Integer, idDBUpdate);
        IDatabaseQuery description = databaseQuery.AddParameter("Description", Types.DatabaseParameterFieldType.String, dbUpdateDescription);
        // The date is passed explicitly in UTC, matching the column default.
        IDatabaseQuery date = databaseQuery.AddParameter("Date", Types.DatabaseParameterFieldType.DateTime, DateTime.UtcNow);
        int rowsAffected = databaseQuery.Execute();
      }
      catch (Exception ex)
      {
        // Any failure, including a duplicate DBUpdateId, is wrapped with the update id.
        throw new Exceptions.DatabaseManagerSaveDBUpdateAppliedException(idDBUpdate, ex);
      }
    }

    /// <summary>
    /// Test DB connection
    /// </summary>
    /// <param name="dbConnectionInfo">DB connection information</param>
    /// <returns>Indicate if the connection is correct or not</returns>
    public bool TestConnection(DatabaseConnectionInformation dbConnectionInfo)
    {
      // The test always targets master, so it checks the server and credentials, not whether the
      // application database exists.
      string connectionString = BuildConnectionString(dbConnectionInfo.ServerName.GetData(), "master", dbConnectionInfo.Username.GetData(), dbConnectionInfo.Password.GetData(), dbConnectionInfo.Port.GetData());
      SqlConnection connection = new SqlConnection(connectionString);

      try
      {
        Console.WriteLine();
        // The password is passed as null here, so the connection string printed to the console
        // never includes it.
        Console.WriteLine(BuildConnectionString(dbConnectionInfo.ServerName.GetData(), "master", dbConnectionInfo.Username.GetData(), null, dbConnectionInfo.Port.GetData()));

        Console.Write("Conectando a ...");

        connection.Open();
        Console.WriteLine("  OK");
        Console.WriteLine();
        return true;
      }
      catch
      {
        // Any exception counts as a failed connection. The reason is not reported.
        Console.WriteLine("  ERROR");
        Console.WriteLine();
        return false;
      }
    }
    #endregion

    #region Private methods  
    /// <summary>
    /// Builds and opens a connection to the master database
    /// </summary>
    /// <param name="openConnection">Indicator for maintenance connection, which replaces the local server name</param>
    /// <returns>Database connection instance</returns>
    private IDatabaseConnection GenerateMasterDatabaseConnection(bool openConnection = false)
    {
      // Define the DB connection
      DatabaseConnectionInformation databaseConnectionInformation = GetDatabaseConnectionInfo();
      string server = databaseConnectionInformation.ServerName.GetData();

      // If open connection is needed (maintainance), change connecting server to SAED
      if (openConnection)
      {
        // The substitution applies only when the server is "." and openConnection is true. Other
        // server names are used as configured.
        if (server == ".")
        {
          server = "SAED";
        }
      }

      // The parameter only picks the server name. The connection is always opened before it is
      // returned.
      SQLServerDatabaseConnection connection = new SQLServerDatabaseConnection(BuildConnectionString(server, "master", databaseConnectionInformation.Username.GetData(), databaseConnectionInformation.Password.GetData(), databaseConnectionInformation.Port.GetData()));

      ((IDatabaseConnection)connection).Open();

      return connection;
    }

    /// <summary>
    /// Gets one instance of the database connection information
    /// </summary>
    /// <returns>The database connection information</returns>
    private DatabaseConnectionInformation GetDatabaseConnectionInfo()
    {
      if (_databaseConnectionInformation == null)
      {
        // try to load from file
        DatabaseConnectionFile dbConnectionFile = new DatabaseConnectionFile(LocationManager);

        if (!dbConnectionFile.ExistsDatabaseConnectionFile())
        {
          // With no file, empty information is returned but not cached, so a file created later is
          // still picked up on the next call.
          return new DatabaseConnectionInformation("", "", "", "", "");
        }
        else
        {
          _databaseConnectionInformation = dbConnectionFile.LoadDatabaseConnectionFile();
        }
      }

      return _databaseConnectionInformation;
    }

    /// <summary>
    /// Build the connection string
    /// </summary>
    /// <param name="serverName">The Server Name</param>
    /// <param name="databaseName">The database name</param>
    /// <param name="username">The username</param>
    /// <param name="password">The password</param>
    /// <param name="port">The port</param>
    /// <returns>The connection string</returns>
    private string BuildConnectionString(string serverName, string databaseName, string username, string password, string port)
    {
      string connectionString = "";

      if (!String.IsNullOrEmpty(serverName))
      {
        if (!String.IsNullOrEmpty(port))
        {
          // SQL Server takes the port after a comma in the data source, not a colon. For example,
          // server "host" and port "1433" give "Data Source = host,1433;".
          connectionString += String.Format("Data Source = {0},{1};", serverName, port);
        }
        else
        {
          connectionString += String.Format("Data Source = {0};", serverName);
        }

      }


      // Windows authentication is used only when no user name is given; otherwise the User Id
      // and Password added below are used.
      connectionString += String.IsNullOrEmpty(username) ? "Integrated Security = True;" : "Integrated Security = False;";

      if (!String.IsNullOrEmpty(databaseName))
      {
        connectionString += String.Format("Initial Catalog = {0};", databaseName);
      }

      if (!String.IsNullOrEmpty(username))
      {
        connectionString += String.Format("User Id = {0};", username);
      }

      if (!String.IsNullOrEmpty(password))
      {
        // Values are inserted without quoting, so a value containing ";" or "=" changes how the
        // connection string is parsed.
        connectionString += String.Format("Password = {0};", password);
      }

      // MARS allows several open readers on one connection, which the update code relies on when
      // it issues commands while a reader is open.
      connectionString += "MultipleActiveResultSets = True;";

      connectionString += "Connection Timeout = 120; ";

      return connectionString;
    }
    #endregion
  }
}
