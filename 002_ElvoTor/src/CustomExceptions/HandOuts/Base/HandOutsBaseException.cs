/*
 * Common parent for hand-out exceptions. It adds no fields, forwards each constructor to
 * CustomException, and gives a general hand-out message key.
 */
using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.CustomExceptions.HandOuts.Base
{
    /// <summary>
    /// Base HandOut exception.
    /// </summary>
    public class HandOutsBaseException : CustomException
    {
        public HandOutsBaseException()
            : base()
        { }

        public HandOutsBaseException(Exception innerException)
            : base(innerException)
        { }

        public HandOutsBaseException(string message, Exception innerException)
            : base(message, innerException)
        { }

        #region Public Methods

        /// <summary>
        /// Subclasses override this with a specific key; those that don't show this general text.
        /// </summary>
        public override string ToUserText()
        {
            return LanguageManager["HAND_OUT_GENERAL_EXCEPTION_MSG"];
        }

        #endregion
    }
}
