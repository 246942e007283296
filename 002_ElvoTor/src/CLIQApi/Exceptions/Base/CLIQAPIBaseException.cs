/*
 * Common base for the library's exceptions. Its constructors turn a missing message into
 * string.Empty and a missing inner exception into null. ToUserText falls back to a generic library
 * error message that subclasses replace.
 */
using ElvoTor.Utils.Exceptions;
using System;


namespace ElvoTor.CLIQApi.Exceptions.Base
{
    public class CLIQAPIBaseException : CustomException
    {

        public CLIQAPIBaseException()
            : base(string.Empty, null)
        {

        }

        public CLIQAPIBaseException(string message)
            : base(message, null)
        {

        }

        public CLIQAPIBaseException(Exception innerException)
            : base(string.Empty, innerException)
        {

        }

        public CLIQAPIBaseException(string message, Exception innerException)
            : base(message, innerException)
        {

        }

        public override string ToUserText()
        {
            return LanguageManager["CLIQAPI_Library_Error_Message"];
        }

    }
}
