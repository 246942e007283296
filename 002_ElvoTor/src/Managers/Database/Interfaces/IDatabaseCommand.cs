using ElvoTor.Managers.Database.Types;

namespace ElvoTor.Managers.Database.Interfaces
{
    /// <summary>
    /// Definition of a stored procedure command
    /// </summary>
    public interface IDatabaseCommand
    {
        /// <summary>
        /// Add a parameter to the command
        /// </summary>
        /// <param name="name">Parameter name</param>
        /// <param name="type">Parameter type</param>
        /// <param name="value">Parameter value</param>
        /// <returns>The command</returns>
        IDatabaseCommand AddParameter(string name, DatabaseParameterFieldType type, object value);

        /// <summary>
        /// Add a parameter with a size to the command
        /// </summary>
        /// <param name="name">Parameter name</param>
        /// <param name="type">Parameter type</param>
        /// <param name="size">Parameter size</param>
        /// <param name="value">Parameter value</param>
        /// <returns>The command</returns>
        IDatabaseCommand AddParameter(string name, DatabaseParameterFieldType type, int size, object value);

        /// <summary>
        /// Execute the command
        /// </summary>
        /// <returns>The number of rows affected</returns>
        int Execute();

        /// <summary>
        /// Execute the command and return its rows
        /// </summary>
        /// <returns>The rows</returns>
        IDatabaseRows ExecuteQuery();

        /// <summary>
        /// Execute the command and return its rows, generating the field indexes of the indexer
        /// </summary>
        /// <param name="fieldIndexer">The field indexer</param>
        /// <returns>The rows</returns>
        IDatabaseRows ExecuteQuery(IDatabaseFieldIndexer fieldIndexer);
    }
}
