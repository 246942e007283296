using ElvoTor.Managers.Database.Exceptions.Base;
using System;

namespace ElvoTor.Managers.Database.Exceptions
{
    /// <summary>
    /// Definition of Manager's exception for case when the database cannot be created.
    /// </summary>
    public class DatabaseManagerErrorCreatingDatabaseException : DatabaseManagerBaseException
    {
        /// <summary>
        /// Database name.
        /// </summary>
        public string DatabaseName { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="databaseName">database name</param>
        /// <param name="innerException">inner exception</param>
        public DatabaseManagerErrorCreatingDatabaseException(string databaseName, Exception innerException) : base(String.Empty, innerException)
        {
            DatabaseName = databaseName;
        }

        /// <summary>
        /// Returns exception text localized and intended for displaying to user.
        /// </summary>
        /// <returns>exception text</returns>
        public override string ToUserText()
        {
            return string.Format(LanguageManager["Managers_DatabaseManager_ErrorCreatingDatabaseException"], DatabaseName);
        }
    }
}
