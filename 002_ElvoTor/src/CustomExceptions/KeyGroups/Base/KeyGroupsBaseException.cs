/*
 * Common parent for key group exceptions. It adds only a general key group message on top of
 * CustomException, and each constructor passes its arguments on unchanged.
 */
using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.CustomExceptions.KeyGroups.Base
{
    /// <summary>
    /// Base KeyGroup exception.
    /// </summary>
    public class KeyGroupsBaseException : CustomException
    {
        public KeyGroupsBaseException()
            : base()
        { }

        public KeyGroupsBaseException(Exception innerException)
            : base(innerException)
        { }

        public KeyGroupsBaseException(string message, Exception innerException)
            : base (message, innerException) 
        { }

        #region Public Methods

        /// <summary>
        /// Default user text, replaced by subclasses such as the importing exception.
        /// </summary>
        public override string ToUserText()
        {
            return LanguageManager["KEY_GROUP_GENERAL_EXCEPTION_MSG"];
        }

        #endregion
    }
}
