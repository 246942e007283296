using ElvoTor.Managers.Database.Exceptions.Base;
using System;

namespace ElvoTor.Managers.Database.Exceptions
{
    /// <summary>
    /// Definition of Manager's exception for case when the check of a table existence fails.
    /// </summary>
    public class DatabaseManagerErrorCheckingTableExistsException : DatabaseManagerBaseException
    {
        /// <summary>
        /// Table name.
        /// </summary>
        public string TableName { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="tableName">table name</param>
        /// <param name="innerException">inner exception</param>
        public DatabaseManagerErrorCheckingTableExistsException(string tableName, Exception innerException) : base(String.Empty, innerException)
        {
            TableName = tableName;
        }

        /// <summary>
        /// Returns exception text localized and intended for displaying to user.
        /// </summary>
        /// <returns>exception text</returns>
        public override string ToUserText()
        {
            return string.Format(LanguageManager["Managers_DatabaseManager_ErrorCheckingTableExistsException"], TableName);
        }
    }
}
