/*
 * Common parent for firmware exceptions. It adds only a general firmware message key on top of
 * CustomException, and each constructor passes its arguments on unchanged.
 */
using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.CustomExceptions.Firmwares.Base
{
    /// <summary>
    /// Base firmware exception.
    /// </summary>
    public class FirmwaresBaseException : CustomException
    {
        public FirmwaresBaseException()
            : base()
        { }

        public FirmwaresBaseException(Exception innerException)
            : base(innerException)
        { }

        public FirmwaresBaseException(string message, Exception innerException)
            : base(message, innerException)
        { }

        #region Public Methods

        /// <summary>
        /// Fallback user text for firmware exceptions that do not override this method, including
        /// those caught as the base type.
        /// </summary>
        public override string ToUserText()
        {
            return LanguageManager["FIRMWAREs_GENERAL_EXCEPTION_MSG"];
        }

        #endregion
    }
}
