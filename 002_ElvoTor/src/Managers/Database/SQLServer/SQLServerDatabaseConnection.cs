using System;
using System.Data;
using System.Data.SqlClient;
using ElvoTor.Managers.Database.Exceptions;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;

namespace ElvoTor.Managers.Database.SQLServer
{
    /// <summary>
    /// Connection to a SQL Server database. Opened inside a TransactionScope, it takes part in the
    /// ambient transaction.
    /// </summary>
    public class SQLServerDatabaseConnection : IDatabaseConnection
    {
        #region Private fields
        private SqlConnection _connection;
        #endregion

        #region Public constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="connectionString">The connection string</param>
        public SQLServerDatabaseConnection(string connectionString)
        {
            _connection = new SqlConnection(connectionString);
        }

        #endregion

        #region Public methods
        /// <summary>
        /// Open the connection, unless it is already open
        /// </summary>
        /// <exception cref="DatabaseManagerConnectionCannotBeOpenedException">The connection cannot be opened</exception>
        void IDatabaseConnection.Open()
        {
            if (_connection.State == ConnectionState.Open)
            {
                return;
            }

            try
            {
                _connection.Open();
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerConnectionCannotBeOpenedException(ex);
            }
        }

        /// <summary>
        /// Create a text query
        /// </summary>
        public IDatabaseQuery CreateQuery(string query)
        {
            return new SQLServerDatabaseCommand(CreateSqlCommand(query, CommandType.Text));
        }

        /// <summary>
        /// Create a stored procedure command
        /// </summary>
        public IDatabaseCommand CreateCommand(string storedProcedureName)
        {
            return new SQLServerDatabaseCommand(CreateSqlCommand(storedProcedureName, CommandType.StoredProcedure));
        }

        /// <summary>
        /// Check if table exists; the name may carry its schema, as in [schema].[table]
        /// </summary>
        public bool ExistsTable(string tableName)
        {
            return CreateQuery("SELECT OBJECT_ID(@TableName, 'U')").AddParameter("TableName", DatabaseParameterFieldType.String, tableName).ExecuteQuery().GetObject(0) != DBNull.Value;
        }

        /// <summary>
        /// Close the connection
        /// </summary>
        /// <exception cref="DatabaseManagerConnectionCannotBeClosedException">The connection cannot be closed</exception>
        public void Dispose()
        {
            try
            {
                _connection.Dispose();
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerConnectionCannotBeClosedException(ex);
            }
        }
        #endregion

        #region Private methods
        private SqlCommand CreateSqlCommand(string commandText, CommandType commandType)
        {
            try
            {
                SqlCommand command = _connection.CreateCommand();
                command.CommandText = commandText;
                command.CommandType = commandType;
                command.CommandTimeout = 0;
                return command;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerErrorCreatingCommandException(ex);
            }
        }
        #endregion
    }
}
