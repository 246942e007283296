using ElvoTor.Managers.Database.Exceptions.Base;
using System;

namespace ElvoTor.Managers.Database.Exceptions
{
    /// <summary>
    /// Definition of Manager's exception for case when database command cannot be created.
    /// </summary>
    public class DatabaseManagerErrorCreatingCommandException : DatabaseManagerBaseException
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public DatabaseManagerErrorCreatingCommandException() : base(String.Empty, null) { }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="innerException">inner exception</param>
        public DatabaseManagerErrorCreatingCommandException(Exception innerException) : base(String.Empty, innerException) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">exception message</param>
        /// <param name="innerException">inner exception</param>
        public DatabaseManagerErrorCreatingCommandException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Returns exception text localized and intended for displaying to user. Derived classes can override this method to return specific text.
        /// </summary>
        /// <returns>exception text</returns>
        public override string ToUserText()
        {
            // The key is spelled with three m's in "Commmand"; the lookup only matches if the
            // language table uses the same spelling, so renaming it here alone would lose the
            // text.
            return LanguageManager["Managers_DatabaseManager_ErrorCreatingCommmandException"];
        }
    }
}
