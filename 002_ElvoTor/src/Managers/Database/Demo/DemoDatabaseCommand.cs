using System.Data;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;

namespace ElvoTor.Managers.Database.Demo
{
    /// <summary>
    /// A query or command of the demo database: executing it affects one row, and its result has
    /// no rows
    /// </summary>
    public class DemoDatabaseCommand : IDatabaseQuery, IDatabaseCommand
    {
        #region Public methods
        IDatabaseQuery IDatabaseQuery.AddParameter(string name, DatabaseParameterFieldType type, object value)
        {
            return this;
        }

        IDatabaseCommand IDatabaseCommand.AddParameter(string name, DatabaseParameterFieldType type, object value)
        {
            return this;
        }

        IDatabaseCommand IDatabaseCommand.AddParameter(string name, DatabaseParameterFieldType type, int size, object value)
        {
            return this;
        }

        /// <summary>
        /// Execute the command
        /// </summary>
        /// <returns>One row affected</returns>
        public int Execute()
        {
            return 1;
        }

        /// <summary>
        /// Execute the command
        /// </summary>
        /// <returns>No rows</returns>
        public IDatabaseRows ExecuteQuery()
        {
            return new DatabaseRows(new DataTable());
        }

        /// <summary>
        /// Execute the command, generating the field indexes of the indexer
        /// </summary>
        /// <returns>No rows</returns>
        public IDatabaseRows ExecuteQuery(IDatabaseFieldIndexer fieldIndexer)
        {
            IDatabaseRows rows = ExecuteQuery();
            fieldIndexer.GenerateFieldIndexes(rows);
            return rows;
        }
        #endregion
    }
}
