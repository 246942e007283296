using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.Managers.Database.Exceptions.Base
{
    /// <summary>
    /// Definition of the base of the database Manager's exceptions.
    /// </summary>
    public class DatabaseManagerBaseException : CustomException
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">exception message</param>
        public DatabaseManagerBaseException(string message) : base(message, null) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">exception message</param>
        /// <param name="innerException">inner exception</param>
        public DatabaseManagerBaseException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Returns the exception's message, which its thrower gives localized.
        /// </summary>
        /// <returns>exception text</returns>
        public override string ToUserText()
        {
            return Message;
        }
    }
}
