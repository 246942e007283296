/*
 * Common parent for job exceptions. It has no state of its own, its constructors forward to
 * CustomException, and a general job message key is the default user text.
 */
using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.CustomExceptions.Jobs.Base
{
    /// <summary>
    /// Base jobs exception.
    /// </summary>
    public class JobsBaseException : CustomException
    {
        public JobsBaseException()
            : base()
        { }

        public JobsBaseException(Exception innerException)
            : base(innerException)
        { }

        public JobsBaseException(string message, Exception innerException)
            : base(message, innerException)
        { }

        #region Public Methods

        /// <summary>
        /// Both job subclasses override this with their own keys.
        /// </summary>
        public override string ToUserText()
        {
            return LanguageManager["JOB_GENERAL_EXCEPTION_MSG"];
        }

        #endregion
    }
}
