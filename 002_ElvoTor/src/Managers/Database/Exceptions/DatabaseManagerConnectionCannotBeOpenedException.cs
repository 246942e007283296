using ElvoTor.Managers.Database.Exceptions.Base;
using System;

namespace ElvoTor.Managers.Database.Exceptions
{
    /// <summary>
    /// Definition of Manager's exception for case when connection cannot be opened.
    /// </summary>
    public class DatabaseManagerConnectionCannotBeOpenedException : DatabaseManagerBaseException
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="innerException">inner exception</param>
        public DatabaseManagerConnectionCannotBeOpenedException(Exception innerException) : base(String.Empty, innerException) { }

        /// <summary>
        /// Returns exception text localized and intended for displaying to user.
        /// </summary>
        /// <returns>exception text</returns>
        public override string ToUserText()
        {
            return LanguageManager["Managers_DatabaseManager_ConnectionCannotBeOpenedException"];
        }
    }
}
