using System.Transactions;
using ElvoTor.Managers.Base;
using ElvoTor.Managers.Database.DataModel;

namespace ElvoTor.Managers.Database.Interfaces
{
    /// <summary>
    /// Definition of the database manager
    /// </summary>
    public interface IDatabaseManager : IManagerBase
    {
        /// <summary>
        /// Gets or sets the database connection information
        /// </summary>
        DatabaseConnectionInformation DatabaseConnectionInformation { get; set; }

        /// <summary>
        /// Check if server exists
        /// </summary>
        bool ExistsServer();

        /// <summary>
        /// Check if database exists
        /// </summary>
        bool ExistsDatabase();

        /// <summary>
        /// Create database
        /// </summary>
        void CreateDatabase();

        /// <summary>
        /// Check if table exists
        /// </summary>
        bool ExistsTable(string tableName);

        /// <summary>
        /// Create DBUpdates schema, table and stored procedures
        /// </summary>
        void GenerateDBUpdatesInfrastructure();

        /// <summary>
        /// Disable index
        /// </summary>
        void DisableIndex(string indexName, string tableName);

        /// <summary>
        /// Enable index
        /// </summary>
        void EnableIndex(string indexName, string tableName);

        /// <summary>
        /// Get highest DB update applied
        /// </summary>
        int GetHighestDBUpdateApplied();

        /// <summary>
        /// Check if a specific DB update has been applied, using the given connection
        /// </summary>
        bool IsDBUpdateApplied(int id, IDatabaseConnection connection);

        /// <summary>
        /// Check if a specific DB update has been applied
        /// </summary>
        bool IsDBUpdateApplied(int id);

        /// <summary>
        /// Save the DB update applied to database
        /// </summary>
        void SaveDBUpdatedApplied(IDatabaseConnection connection, int idDBUpdate, string dbUpdateDescription);

        /// <summary>
        /// Generates a database connection
        /// </summary>
        IDatabaseConnection GenerateDatabaseConnection(bool openConnection);

        /// <summary>
        /// Generate a transaction scope
        /// </summary>
        TransactionScope GenerateTransactionScope();

        /// <summary>
        /// Generate a transaction scope that flows through asynchronous calls
        /// </summary>
        TransactionScope GenerateAsyncTransactionScope();

        /// <summary>
        /// Test DB connection
        /// </summary>
        bool TestConnection(DatabaseConnectionInformation dbConnectionInfo);
    }
}
