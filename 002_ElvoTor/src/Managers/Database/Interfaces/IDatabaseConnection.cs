using System;

namespace ElvoTor.Managers.Database.Interfaces
{
    /// <summary>
    /// Definition of a connection to the database
    /// </summary>
    public interface IDatabaseConnection : IDisposable
    {
        /// <summary>
        /// Open the connection
        /// </summary>
        void Open();

        /// <summary>
        /// Create a text query
        /// </summary>
        /// <param name="query">The query text</param>
        /// <returns>The query</returns>
        IDatabaseQuery CreateQuery(string query);

        /// <summary>
        /// Create a stored procedure command
        /// </summary>
        /// <param name="storedProcedureName">The stored procedure name</param>
        /// <returns>The command</returns>
        IDatabaseCommand CreateCommand(string storedProcedureName);

        /// <summary>
        /// Check if table exists
        /// </summary>
        /// <param name="tableName">Table name</param>
        /// <returns>If the table exists</returns>
        bool ExistsTable(string tableName);
    }
}
