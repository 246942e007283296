using ElvoTor.Managers.Database.Exceptions.Base;
using System;

namespace ElvoTor.Managers.Database.Exceptions
{
    /// <summary>
    /// Definition of Manager's exception for case when connection cannot be closed.
    /// </summary>
    public class DatabaseManagerConnectionCannotBeClosedException : DatabaseManagerBaseException
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public DatabaseManagerConnectionCannotBeClosedException() : base(String.Empty, null) { }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="innerException">inner exception</param>
        public DatabaseManagerConnectionCannotBeClosedException(Exception innerException) : base(String.Empty, innerException) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">exception message</param>
        /// <param name="innerException">inner exception</param>
        public DatabaseManagerConnectionCannotBeClosedException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Returns exception text localized and intended for displaying to user. Derived classes can override this method to return specific text.
        /// </summary>
        /// <returns>exception text</returns>
        public override string ToUserText()
        {
            // The text comes from the language table under this key rather than from Message, so
            // the two parameterless-message constructors still show the user a localized text even
            // though they pass an empty message to the base.
            return LanguageManager["Managers_DatabaseManager_ConnectionCannotBeClosedException"];
        }
    }
}
