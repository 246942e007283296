/*
 * Common base for the language manager's exceptions, with constructors that pass through a message
 * and inner exception. Its default user text is looked up through the LanguageManager indexer,
 * which the subclasses override with their own keys.
 */
using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.Managers.Languages.Exceptions.Base
{
    public class LanguageManagerBaseException : CustomException
    {
        //
        // Constructors
        //

        public LanguageManagerBaseException() : base("", null)
        {

        }

        public LanguageManagerBaseException(Exception innerException) : base("", innerException)
        {

        }

        public LanguageManagerBaseException(String message, Exception innerException) : base(message, innerException)
        {

        }

        /// <summary>
        /// Falls back to a fixed English message when the lookup returns the not-found marker, for
        /// instance when no language has been loaded yet.
        /// </summary>
        public override string ToUserText()
        {
            string l_StrResult = LanguageManager[ExceptionTypes.LANGUAGE_MANAGER_EXCEPTION];

            if (LanguageManager.TextNotFound(l_StrResult))
                return "Language manager error.";

            return l_StrResult;
        }
    }
}
