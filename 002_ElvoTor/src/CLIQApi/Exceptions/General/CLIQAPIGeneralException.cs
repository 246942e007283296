/*
 * Defines two exception types: one for a command that the current ASIC version does not accept,
 * and one for an error code that the API did not recognize. The second keeps the raw code so that
 * it can be shown to the user and written to logs.
 */
using ElvoTor.CLIQApi.Exceptions.Base;
using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.CLIQApi.Exceptions.General
{
    /// <summary>
    /// Signature系API通信、現在のASICバージョンでは利用できないコマンドの例外
    /// </summary>
    public class CLIQAPICommandNotValidForThisASICVersionException : CLIQAPIBaseException
    {
        public CLIQAPICommandNotValidForThisASICVersionException() : base("") { }

        public CLIQAPICommandNotValidForThisASICVersionException(Exception innerException) : base("", innerException) { }

        public CLIQAPICommandNotValidForThisASICVersionException(string message, Exception innerException) : base(message, innerException) { }

        public override string ToUserText()
        {
            return string.Format(LanguageManager["IDS_API_EXCEPTION_GENERAL_ASIC_VERSION_NOT_VALID"]);
        }
    }

    /// <summary>
    /// API通信、不明なエラーコードを受け取った場合の例外
    /// </summary>
    public class CLIQAPIUnknownErrorException : CLIQAPIBaseException
    {
        /// <summary>
        /// Has a public setter, so code that catches the exception can change the value that
        /// ToUserText and ToString read later.
        /// </summary>
        public int ErrorCode { get; set; }

        public CLIQAPIUnknownErrorException(int errorCode) : base("")
        {
            ErrorCode = errorCode;
        }

        public CLIQAPIUnknownErrorException(int errorCode, Exception innerException) : base("", innerException)
        {
            ErrorCode = errorCode;
        }

        public CLIQAPIUnknownErrorException(int errorCode, string message, Exception innerException) : base(message, innerException)
        {
            ErrorCode = errorCode;
        }

        public override string ToUserText()
        {
            // The localized text is used as a format string, with ErrorCode as argument {0}; for
            // ErrorCode 17, a {0} in the text becomes "17".
            return string.Format(LanguageManager["IDS_API_EXCEPTION_GENERAL_UNKNOWN_ERROR_CODE"], ErrorCode);
        }

        public override string ToString()
        {
            var data = new ExceptionData(this);

            data.AddCustomData($"ErrorCode : {ErrorCode.ToString()}");

            return data.ToString();
        }
    }
}
