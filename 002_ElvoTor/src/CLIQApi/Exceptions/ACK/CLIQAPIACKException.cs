/*
 * Exception types for individual acknowledgement errors, each built like the base class with an
 * empty message unless one is given. Each overrides ToUserText to look up a localised message by
 * key through LanguageManager. Two of them, unknown command code and element not present, share
 * one generic key, so users see the same text for both.
 */
using ElvoTor.CLIQApi.Exceptions.Base;
using System;


namespace ElvoTor.CLIQApi.Exceptions.ACK
{
    public class CLIQAPIACKInvalidIndexException : CLIQAPIBaseException
    {

        /// <summary>
        /// The parameterless and inner-only constructors pass string.Empty, never null, as the
        /// message.
        /// </summary>
        public CLIQAPIACKInvalidIndexException()
            : base(string.Empty, null)
        {

        }

        public CLIQAPIACKInvalidIndexException(Exception innerException)
            : base(string.Empty, innerException)
        {

        }

        public CLIQAPIACKInvalidIndexException(string message, Exception innerException)
            : base(message, innerException)
        {

        }

        public override string ToUserText()
        {
            return LanguageManager["CLIQAPI_Ack_Error_InvalidIndex_Message"];
        }

    }

    public class CLIQAPIACKCKeyOutOfMemoryException : CLIQAPIBaseException
    {

        public CLIQAPIACKCKeyOutOfMemoryException()
            : base(string.Empty, null)
        {

        }

        public CLIQAPIACKCKeyOutOfMemoryException(Exception innerException)
            : base(string.Empty, innerException)
        {

        }

        public CLIQAPIACKCKeyOutOfMemoryException(string message, Exception innerException)
            : base(message, innerException)
        {

        }

        public override string ToUserText()
        {
            // Uses the key-full message as the text for this out-of-memory case.
            return LanguageManager["CLIQAPI_Ack_Error_CKeyFull_Message"];
        }

    }

    public class CLIQAPIACKUnknownCommandCodeException : CLIQAPIBaseException
    {

        public CLIQAPIACKUnknownCommandCodeException()
            : base(string.Empty, null)
        {

        }

        public CLIQAPIACKUnknownCommandCodeException(Exception innerException)
            : base(string.Empty, innerException)
        {

        }

        public CLIQAPIACKUnknownCommandCodeException(string message, Exception innerException)
            : base(message, innerException)
        {

        }

        public override string ToUserText()
        {
            // Generic ACK message, shared with the element-not-present exception.
            return LanguageManager["CLIQAPI_Ack_Error_Message"];
        }

    }

    public class CLIQAPIACKElementNotPresentException : CLIQAPIBaseException
    {

        public CLIQAPIACKElementNotPresentException()
            : base(string.Empty, null)
        {

        }

        public CLIQAPIACKElementNotPresentException(Exception innerException)
            : base(string.Empty, innerException)
        {

        }

        public CLIQAPIACKElementNotPresentException(string message, Exception innerException)
            : base(message, innerException)
        {

        }

        public override string ToUserText()
        {
            return LanguageManager["CLIQAPI_Ack_Error_Message"];
        }

    }
}
