namespace ElvoTor.Managers.Database.Interfaces
{
    /// <summary>
    /// Definition of the field indexers, which keep the column positions of a result
    /// </summary>
    public interface IDatabaseFieldIndexer
    {
        /// <summary>
        /// Indicates if the field indexes have been generated
        /// </summary>
        bool IsInitialized { get; }

        /// <summary>
        /// Generate the field indexes from the columns of the rows
        /// </summary>
        /// <param name="rows">The rows</param>
        void GenerateFieldIndexes(IDatabaseRows rows);
    }
}
