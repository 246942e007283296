namespace ElvoTor.Managers.Database.DBStoredProcedureNames.Base
{
    /// <summary>
    /// Base of the stored procedure names of one schema; the schema ends with the dot that goes
    /// before the procedure name, as in "[controllers]."
    /// </summary>
    public abstract class StoredProcedureNamesBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="schema">The schema, ending with a dot</param>
        protected StoredProcedureNamesBase(string schema)
        {
            Schema = schema;
        }

        /// <summary>
        /// The schema, ending with a dot
        /// </summary>
        public string Schema { get; private set; }
    }
}
