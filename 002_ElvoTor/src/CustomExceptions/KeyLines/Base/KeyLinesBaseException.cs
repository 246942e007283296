/*
 * Common parent for key line exceptions. It keeps no state, forwards each constructor to
 * CustomException, and supplies a general key line message key.
 */
using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.CustomExceptions.KeyLines.Base
{
    /// <summary>
    /// Base KeyLine exception.
    /// </summary>
    public class KeyLinesBaseException : CustomException
    {
        public KeyLinesBaseException()
            : base()
        { }

        public KeyLinesBaseException(Exception innerException)
            : base(innerException)
        { }

        public KeyLinesBaseException(string message, Exception innerException)
            : base(message, innerException)
        { }

        #region Public Methods

        /// <summary>
        /// Fallback text for key line exceptions that do not override this method.
        /// </summary>
        public override string ToUserText()
        {
            return LanguageManager["KEY_LINE_GENERAL_EXCEPTION_MSG"];
        }

        #endregion
    }
}
