/*
 * Wraps a SqlCommand so the rest of the program can add parameters and run it through
 * IDatabaseQuery and IDatabaseCommand. All three AddParameter forms go through AddSqlParameter.
 * That method adds the @ prefix, maps the parameter type to a SqlDbType, sets a size when one is
 * given, converts enums to their underlying integer type and stores null as DBNull. ExecuteQuery
 * loads the whole result into a DataTable before returning it. Its indexer overload also fills an
 * IDatabaseFieldIndexer's column positions from the first result set that indexer sees.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;

namespace ElvoTor.Managers.Database.SQLServer
{
    /// <summary>
    /// A text query or stored procedure command on a SQL Server connection, with typed parameters
    /// </summary>
    public class SQLServerDatabaseCommand : IDatabaseQuery, IDatabaseCommand
    {
        #region Private fields
        /// <summary>
        /// This command is never disposed anywhere in this class.
        /// </summary>
        private SqlCommand _command;
        #endregion

        #region Public constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="command">The SQL command</param>
        public SQLServerDatabaseCommand(SqlCommand command)
        {
            _command = command;
        }

        #endregion

        #region Public methods
        /// <summary>
        /// Both interfaces declare the same AddParameter signature, so each one is implemented
        /// explicitly. Each returns this as the caller's interface, so calls can be chained. Size 0
        /// means no size is set.
        /// </summary>
        IDatabaseQuery IDatabaseQuery.AddParameter(string name, DatabaseParameterFieldType type, object value)
        {
            AddSqlParameter(name, type, 0, value);
            return this;
        }

        IDatabaseCommand IDatabaseCommand.AddParameter(string name, DatabaseParameterFieldType type, object value)
        {
            AddSqlParameter(name, type, 0, value);
            return this;
        }

        IDatabaseCommand IDatabaseCommand.AddParameter(string name, DatabaseParameterFieldType type, int size, object value)
        {
            AddSqlParameter(name, type, size, value);
            return this;
        }

        /// <summary>
        /// Execute the command
        /// </summary>
        /// <returns>The number of rows affected</returns>
        public int Execute()
        {
            return _command.ExecuteNonQuery();
        }

        /// <summary>
        /// Execute the command and read all its rows
        /// </summary>
        /// <returns>The rows</returns>
        public IDatabaseRows ExecuteQuery()
        {
            // DataTable.Load reads every row before the reader is disposed. The returned rows
            // therefore do not depend on the open reader, and the whole result is held in memory.
            DataTable table = new DataTable();

            using (SqlDataReader reader = _command.ExecuteReader())
            {
                table.Load(reader);
            }

            return new DatabaseRows(table);
        }

        /// <summary>
        /// Execute the command and read all its rows, generating the field indexes of the indexer
        /// when it has none yet
        /// </summary>
        /// <returns>The rows</returns>
        public IDatabaseRows ExecuteQuery(IDatabaseFieldIndexer fieldIndexer)
        {
            IDatabaseRows rows = ExecuteQuery();

            // Positions are generated only from the first result set an indexer sees. Later
            // queries with the same indexer must return the same columns in the same order.
            if (!fieldIndexer.IsInitialized)
            {
                fieldIndexer.GenerateFieldIndexes(rows);
            }

            return rows;
        }
        #endregion

        #region Private methods
        private void AddSqlParameter(string name, DatabaseParameterFieldType type, int size, object value)
        {
            // The name gets an @ prefix unless it already has one, so "ID" and "@ID" both become
            // "@ID".
            SqlParameter parameter = _command.Parameters.Add(name.StartsWith("@") ? name : "@" + name, ToSqlDbType(type));

            // A size of 0 or less leaves the parameter's size as the provider sets it.
            if (size > 0)
            {
                parameter.Size = size;
            }

            if (value is Enum)
            {
                // An enum is sent as its underlying type. For example, an enum backed by byte with
                // the value 3 is sent as the byte 3 rather than as the enum.
                value = Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()));
            }

            // DBNull.Value is needed because a null Value would not send SQL NULL.
            parameter.Value = value ?? DBNull.Value;
        }

        private static SqlDbType ToSqlDbType(DatabaseParameterFieldType type)
        {
            // Any type not listed here maps to NVarChar.
            switch (type)
            {
                case DatabaseParameterFieldType.Integer:
                    return SqlDbType.Int;
                case DatabaseParameterFieldType.DateTime:
                    return SqlDbType.DateTime;
                case DatabaseParameterFieldType.Boolean:
                    return SqlDbType.Bit;
                case DatabaseParameterFieldType.Byte:
                    return SqlDbType.TinyInt;
                case DatabaseParameterFieldType.ByteArray:
                    return SqlDbType.VarBinary;
                case DatabaseParameterFieldType.Double:
                    return SqlDbType.Float;
                default:
                    return SqlDbType.NVarChar;
            }
        }
        #endregion
    }
}
