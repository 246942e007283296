/*
 * Common parent for encrypted firmware exceptions. It holds no state, forwards each constructor to
 * CustomException and gives a general firmware message key.
 */
using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.CustomExceptions.Encryptedfirmwares.Base
{
    /// <summary>
    /// Base Encrypted firmware exception.
    /// </summary>
    public class EncryptedfirmwaresBaseException : CustomException
    {
        public EncryptedfirmwaresBaseException()
            : base()
        { }

        public EncryptedfirmwaresBaseException(Exception innerException)
            : base(innerException)
        { }

        public EncryptedfirmwaresBaseException(string message, Exception innerException)
            : base(message, innerException)
        { }

        #region Public Methods

        /// <summary>
        /// Subclasses such as the importing exception override this with a more specific key; any
        /// that don't inherit this text.
        /// </summary>
        public override string ToUserText()
        {
            return LanguageManager["ENCRYPTED_FIRMWARES_GENERAL_EXCEPTION_MSG"];
        }

        #endregion
    }
}
