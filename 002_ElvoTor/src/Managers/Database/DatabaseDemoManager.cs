using ElvoTor.Managers.Base;
using ElvoTor.Managers.Database.Demo;
using ElvoTor.Managers.Database.Interfaces;
using System;

namespace ElvoTor.Managers.Database
{
  /// <summary>
  /// This is the database manager used in demo mode. It never touches a server: every check reports
  /// success, and every maintenance call does nothing.
  /// </summary>
  public class DatabaseDemoManager : ManagerBase, IDatabaseManager
  {
    #region Private fields
    private DataModel.DatabaseConnectionInformation _databaseConnectionInformation;
    #endregion

    #region Public constructors

    /// <summary>
    /// Default constructor
    /// </summary>
    public DatabaseDemoManager() : base()
    {
    }

    #endregion
    #region Public methods
    /// <summary>
    /// openConnection is ignored. The demo connection needs no opening.
    /// </summary>
    public IDatabaseConnection GenerateDatabaseConnection(bool openConnection)
    {
      // Define the DB connection
      return new DemoDatabaseConnection();
    }

    public System.Transactions.TransactionScope GenerateTransactionScope()
    {
      // Callers receive null instead of a scope. A using block accepts null, so a using block
      // around this call runs without a transaction.
      return null;
    }

    public System.Transactions.TransactionScope GenerateAsyncTransactionScope()
    {
      // This also returns null, as the synchronous variant does.
      return null;
    }
    #endregion

    #region Properties  
    /// <summary>
    /// Gets or sets the database connection information
    /// </summary>
    public DataModel.DatabaseConnectionInformation DatabaseConnectionInformation
    {
      get
      {
        return _databaseConnectionInformation;
      }
      set
      {
        _databaseConnectionInformation = value;
      }
    }
    #endregion

    /// <summary>
    /// Check if server exists
    /// </summary>
    /// <returns>If server exists</returns>
    public bool ExistsServer()
    {
      // This always reports that the server exists, so the startup flow never tries to create or
      // reach one.
      return true;
    }

    /// <summary>
    /// Check if database exists
    /// </summary>
    /// <returns>If database exists</returns>
    public bool ExistsDatabase()
    {
      return true;
    }

    /// <summary>
    /// Create database
    /// </summary>
    public void CreateDatabase()
    {
    }

    /// <summary>
    /// Check if table exists
    /// </summary>
    /// <param name="tableName">Table name</param>
    /// <returns>If the table exists</returns>
    public bool ExistsTable(string tableName)
    {
      return true;
    }

    /// <summary>
    /// Disable index
    /// </summary>
    /// <param name="indexName">Index name</param>
    /// <param name="tableName">Table name</param>
    public void DisableIndex(string indexName, string tableName)
    {
    }

    /// <summary>
    /// Enable index
    /// </summary>
    /// <param name="indexName">Index name</param>
    /// <param name="tableName">Table name</param>
    public void EnableIndex(string indexName, string tableName)
    {
    }

    /// <summary>
    /// Create DBUpdates schema, table and stored procedures
    /// </summary>
    public void GenerateDBUpdatesInfrastructure()
    {
    }

    /// <summary>
    /// Get highest DB update applied
    /// </summary>
    /// <returns>The highest DB update applied</returns>
    public int GetHighestDBUpdateApplied()
    {
      // This value is higher than any update number, so the update runner treats every update as
      // already applied.
      return 999999;
    }

    public void SaveDBUpdatedApplied(IDatabaseConnection connection, int idDBUpdate, string dbUpdateDescription)
    {
    }

    /// <summary>
    /// Check if a specific DB update has been applied
    /// </summary>
    /// <param name="id">The DB update id</param>
    /// <param name="connection">The connection</param>
    /// <returns>If the DBUpdate has been applied</returns>
    public bool IsDBUpdateApplied(int id, IDatabaseConnection connection)
    {
      // This always reports the update as applied, so no update script runs against the demo
      // connection.
      return true;
    }

    /// <summary>
    /// Test DB connection
    /// </summary>
    /// <param name="dbConnectionInfo">DB connection information</param>
    /// <returns>Indicate if the connection is correct or not</returns>
    public bool TestConnection(DataModel.DatabaseConnectionInformation dbConnectionInfo)
    {
      // Any connection information is accepted as valid.
      return true;
    }

    public bool IsDBUpdateApplied(int id)
    {
      return true;
    }
  }
}
