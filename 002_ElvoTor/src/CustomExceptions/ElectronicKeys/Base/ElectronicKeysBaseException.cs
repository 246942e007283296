/*
 * Common parent for electronic key exceptions. It holds no state, passes each constructor's
 * arguments on to CustomException, and supplies a general message key that subclasses replace with
 * more specific ones.
 */
using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.CustomExceptions.ElectronicKeys.Base
{
    /// <summary>
    /// Base ElectronicKey exception.
    /// </summary>
    public class ElectronicKeysBaseException : CustomException
    {
        public ElectronicKeysBaseException()
            : base()
        { }

        public ElectronicKeysBaseException(Exception innerException)
            : base(innerException)
        { }

        public ElectronicKeysBaseException(string message, Exception innerException)
            : base(message, innerException)
        { }

        #region Public Methods

        /// <summary>
        /// Fallback user text for any electronic key exception that does not override this method.
        /// </summary>
        public override string ToUserText()
        {
            return LanguageManager["KEYS_GENERAL_EXCEPTION_MSG"];
        }

        #endregion
    }
}
