namespace ElvoTor.Managers.Database
{
    /// <summary>
    /// Names of the database tables
    /// </summary>
    public static class DBTableNames
    {
        /// <summary>
        /// The table of the DB updates applied
        /// </summary>
        public const string DBUpdatesTable = "[DBUpdates].[DBUpdatesApplied]";
    }
}
