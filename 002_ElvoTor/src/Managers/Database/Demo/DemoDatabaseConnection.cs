using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.Database.Demo
{
    /// <summary>
    /// The database of demo mode. It keeps nothing: the demo data lives in the services and the
    /// demo transceivers, so every write is taken as done, a create gives a new id, a count finds
    /// none and every other read finds no rows.
    /// </summary>
    public class DemoDatabaseConnection : IDatabaseConnection
    {
        #region Public methods
        /// <summary>
        /// Open the connection
        /// </summary>
        public void Open()
        {
        }

        /// <summary>
        /// Create a text query
        /// </summary>
        public IDatabaseQuery CreateQuery(string query)
        {
            return new DemoDatabaseCommand();
        }

        /// <summary>
        /// Create a stored procedure command
        /// </summary>
        public IDatabaseCommand CreateCommand(string storedProcedureName)
        {
            return new DemoDatabaseCommand(storedProcedureName);
        }

        /// <summary>
        /// Check if table exists
        /// </summary>
        public bool ExistsTable(string tableName)
        {
            return true;
        }

        /// <summary>
        /// Close the connection
        /// </summary>
        public void Dispose()
        {
        }
        #endregion
    }
}
