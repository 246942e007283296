/*
 * Defines three exception types for the query-and-response exchange: response data that cannot be
 * parsed, response data of the wrong length, and too many attempts. Each follows the shared
 * pattern of three constructors that forward to CLIQAPIBaseException and a ToUserText override
 * that reads one resource key. The summaries mark the first two as internal exceptions, and their
 * keys are internal ones too.
 */
using ElvoTor.CLIQApi.Exceptions.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.CLIQApi.Exceptions.QueryAndResponse
{
    /// <summary>
    /// Signature系API通信、レスポンスデータが正しくパースできない例外（内部例外用）
    /// </summary>
    public class CLIQAPIQueryAndResponseResponseDataCannotBeParsedException : CLIQAPIBaseException
    {
        public CLIQAPIQueryAndResponseResponseDataCannotBeParsedException() : base("") { }

        public CLIQAPIQueryAndResponseResponseDataCannotBeParsedException(Exception innerException) : base("", innerException) { }

        public CLIQAPIQueryAndResponseResponseDataCannotBeParsedException(string message, Exception innerException) : base(message, innerException) { }

        public override string ToUserText() 
        {
            return LanguageManager["IDS_API_QAR_EXCEPTION_INTERNAL_EXCEPTION"];
        }
    }

    /// <summary>
    /// Signature系API通信、レスポンスデータの長さが正しくない例外（内部例外用）
    /// </summary>
    public class CLIQAPIQueryAndResponseResponseDataLengthNotValidException : CLIQAPIBaseException
    {
        /// <summary>
        /// Kept separate from the parse failure, so a wrong length gets its own type and resource
        /// key, and callers can catch either one alone.
        /// </summary>
        public CLIQAPIQueryAndResponseResponseDataLengthNotValidException() : base("") { }

        public CLIQAPIQueryAndResponseResponseDataLengthNotValidException(Exception innerException) : base("", innerException) { }

        public CLIQAPIQueryAndResponseResponseDataLengthNotValidException(string message, Exception innerException) : base(message, innerException) { }

        public override string ToUserText()
        {
            return LanguageManager["IDS_API_QAR_EXCEPTION_INTERNAL_INVALID_LENGTH"];
        }
    }

    /// <summary>
    /// Signature系API通信、回数のやり直し回数が規定数を超えてしまった場合の例外
    /// </summary>
    public class CLIQAPIQueryAndResponseNumberOfAttemptsReachedException : CLIQAPIBaseException
    {
        /// <summary>
        /// Carries no attempt count; reaching the limit is reported only by the type and its
        /// message key.
        /// </summary>
        public CLIQAPIQueryAndResponseNumberOfAttemptsReachedException() : base("") { }

        public CLIQAPIQueryAndResponseNumberOfAttemptsReachedException(Exception innerException) : base("", innerException) { }

        public CLIQAPIQueryAndResponseNumberOfAttemptsReachedException(string message, Exception innerException) : base(message, innerException) { }

        public override string ToUserText()
        {
            return LanguageManager["IDS_API_QAR_EXCEPTION_NUMBER_OF_ATTEMPTS_REACHED"];
        }
    }
}
