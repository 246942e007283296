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

        /// <summary>
        /// The table of the CLIQ systems' secrets
        /// </summary>
        public const string AESSystemsTable = "[cliqApi].[AESSystems]";

        /// <summary>
        /// The query of all the systems: the system id in column 0 and its number in column 1
        /// </summary>
        /// <returns>The query text</returns>
        public static string GetSystems()
        {
            return "SELECT [ID], [SystemNumber] FROM [systems].[Systems] ORDER BY [ID]";
        }
    }
}
