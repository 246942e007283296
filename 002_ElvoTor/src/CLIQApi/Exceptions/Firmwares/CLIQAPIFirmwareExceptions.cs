/*
 * Defines three exception types for firmware download problems: firmware that was not downloaded,
 * a mismatch with the expected download version, and encrypted firmware that is not valid. Each
 * derives from CLIQAPIBaseException and offers the same three constructor shapes: none, an inner
 * exception, or a message plus an inner exception. Each maps itself to one resource key in
 * ToUserText.
 */
using ElvoTor.CLIQApi.Exceptions.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.CLIQApi.Exceptions.Firmwares
{
    /// <summary>
    /// Signature系API通信、書換プログラムが放置されている場合の例外
    /// </summary>
    public class CLIQAPIFirmwareEncryptedFirmwareNotDownloadedException : CLIQAPIBaseException
    {
        /// <summary>
        /// The parameterless and inner-exception constructors pass an empty string as the base
        /// message.
        /// </summary>
        public CLIQAPIFirmwareEncryptedFirmwareNotDownloadedException() : base("") { }

        public CLIQAPIFirmwareEncryptedFirmwareNotDownloadedException(Exception innerException) : base("", innerException) { }

        public CLIQAPIFirmwareEncryptedFirmwareNotDownloadedException(string message, Exception innerException) : base(message, innerException) { }

        public override string ToUserText()
        {
            // string.Format is called with no arguments, so the looked-up text is still parsed as
            // a format string: a literal brace in it must be doubled, or the call throws
            // FormatException.
            return string.Format(LanguageManager["IDS_API_EXCEPTION_FIRMWARE_NOT_DOWNLOADED"]);
        }
    }

    /// <summary>
    /// Signature系API通信、暗号化されたファームウエアとFwDldVersionが異なる場合の例外
    /// </summary>
    public class CLIQAPIFirmwareEncryptionFwDldVersionWrongException : CLIQAPIBaseException
    {
        public CLIQAPIFirmwareEncryptionFwDldVersionWrongException() : base("") { }

        public CLIQAPIFirmwareEncryptionFwDldVersionWrongException(Exception innerException) : base("", innerException) { }

        public CLIQAPIFirmwareEncryptionFwDldVersionWrongException(string message, Exception innerException) : base(message, innerException) { }

        public override string ToUserText()
        {
            return string.Format(LanguageManager["IDS_API_EXCEPTION_FIRMWARE_FWDLD_VERSION_WRONG"]);
        }
    }

    /// <summary>
    /// Signature系API通信、暗号化されたファームウエアが無効である場合の例外
    /// </summary>
    public class CLIQAPIFirmwareEncryptionFwDldInvalidException : CLIQAPIBaseException
    {
        public CLIQAPIFirmwareEncryptionFwDldInvalidException() : base("") { }

        public CLIQAPIFirmwareEncryptionFwDldInvalidException(Exception innerException) : base("", innerException) { }

        public CLIQAPIFirmwareEncryptionFwDldInvalidException(string message, Exception innerException) : base(message, innerException) { }

        public override string ToUserText()
        {
            return string.Format(LanguageManager["IDS_API_EXCEPTION_FIRMWARE_ENCRYPTED_FIRMWARE_INVALID"]);
        }
    }
}
