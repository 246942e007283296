using System.Data;
using System.Threading;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;

namespace ElvoTor.Managers.Database.Demo
{
    /// <summary>
    /// A query or command of the demo database: executing it affects one row; a create procedure
    /// returns a new id, a count procedure returns 0, and any other result has no rows
    /// </summary>
    public class DemoDatabaseCommand : IDatabaseQuery, IDatabaseCommand
    {
        #region Private fields
        /// <summary>
        /// The last id given; the ids of the demo data, which come from a backup, stay below it
        /// </summary>
        private static int _lastID = 1000000;

        private readonly string _procedureName;
        #endregion

        #region Public constructors

        /// <summary>
        /// Constructor of a text query
        /// </summary>
        public DemoDatabaseCommand() : this("")
        {
        }

        /// <summary>
        /// Constructor of a stored procedure command
        /// </summary>
        /// <param name="storedProcedureName">The stored procedure name, with its schema</param>
        public DemoDatabaseCommand(string storedProcedureName)
        {
            string name = storedProcedureName.Substring(storedProcedureName.LastIndexOf('.') + 1).Trim('[', ']');
            _procedureName = name.StartsWith("sp") ? name.Substring(2) : name;
        }

        #endregion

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
        /// <returns>A row with a new id for a create procedure, a row with 0 for a count procedure,
        /// else no rows</returns>
        public IDatabaseRows ExecuteQuery()
        {
            DataTable table = new DataTable();
            if (_procedureName.StartsWith("Create"))
            {
                table.Columns.Add("ID", typeof(int));
                table.Rows.Add(Interlocked.Increment(ref _lastID));
            }
            else if (_procedureName.StartsWith("Count"))
            {
                table.Columns.Add("Count", typeof(int));
                table.Rows.Add(0);
            }
            return new DatabaseRows(table);
        }

        /// <summary>
        /// Execute the command, generating the field indexes of the indexer
        /// </summary>
        /// <returns>The rows of <see cref="ExecuteQuery()"/></returns>
        public IDatabaseRows ExecuteQuery(IDatabaseFieldIndexer fieldIndexer)
        {
            IDatabaseRows rows = ExecuteQuery();
            fieldIndexer.GenerateFieldIndexes(rows);
            return rows;
        }
        #endregion
    }
}
