using ElvoTor.Managers.Database.Types;

namespace ElvoTor.Managers.Database.Interfaces
{
    /// <summary>
    /// Definition of a text query
    /// </summary>
    public interface IDatabaseQuery
    {
        /// <summary>
        /// Add a parameter to the query
        /// </summary>
        /// <param name="name">Parameter name</param>
        /// <param name="type">Parameter type</param>
        /// <param name="value">Parameter value</param>
        /// <returns>The query</returns>
        IDatabaseQuery AddParameter(string name, DatabaseParameterFieldType type, object value);

        /// <summary>
        /// Execute the query
        /// </summary>
        /// <returns>The number of rows affected</returns>
        int Execute();

        /// <summary>
        /// Execute the query and return its rows
        /// </summary>
        /// <returns>The rows</returns>
        IDatabaseRows ExecuteQuery();

        /// <summary>
        /// Execute the query and return its rows, generating the field indexes of the indexer
        /// </summary>
        /// <param name="fieldIndexer">The field indexer</param>
        /// <returns>The rows</returns>
        IDatabaseRows ExecuteQuery(IDatabaseFieldIndexer fieldIndexer);
    }
}
