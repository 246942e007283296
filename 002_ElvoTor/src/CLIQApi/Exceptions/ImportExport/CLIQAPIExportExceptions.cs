/*
 * Defines seven exception types for exporting and importing data. They cover a failure to write an
 * export file or to read an import file, and a Random Key MAC that does not check out. They also
 * cover an export file that lacks the authenticated CKey, or lacks the master and replacement
 * CKeys, export data that is not valid, and an export type that is not full export. Every class
 * follows the same pattern: three constructors that forward to CLIQAPIBaseException, and a
 * ToUserText override that returns the LanguageManager entry for one fixed resource key. None
 * carries extra data, so none overrides ToString.
 */
using ElvoTor.CLIQApi.Exceptions.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.CLIQApi.Exceptions.ImportExport
{
    /// <summary>
    /// Signature系API通信、Export File 書けこみ失敗
    /// </summary>
    public class CLIQAPIExportFileException : CLIQAPIBaseException
    {
        /// <summary>
        /// Without a message argument, the base message is an empty string; pass the underlying
        /// exception as innerException so that its details stay attached.
        /// </summary>
        public CLIQAPIExportFileException() : base("") { }

        public CLIQAPIExportFileException(Exception innerException) : base("", innerException) { }

        public CLIQAPIExportFileException(string message, Exception innerException) : base(message, innerException) { }

        public override string ToUserText()
        {
            return LanguageManager["IDS_API_EXCEPTION_IMPORT_EXPORT_EXPORT_FILE_WRITE_FAIL"];
        }
    }

    /// <summary>
    /// Signature系API通信、Random Key MAC が正常でない場合
    /// </summary>
    public class CLIQAPIRandomKeyMACNotValidException : CLIQAPIBaseException
    {
        public CLIQAPIRandomKeyMACNotValidException() : base("") { }

        public CLIQAPIRandomKeyMACNotValidException(Exception innerException) : base("", innerException) { }

        public CLIQAPIRandomKeyMACNotValidException(string message, Exception innerException) : base(message, innerException) { }

        public override string ToUserText()
        {
            return LanguageManager["IDS_API_EXCEPTION_IMPORT_EXPORT_RKEY_MAC_NOT_MATCH_CKEY_CHECK"];
        }
    }

    /// <summary>
    /// Signature系API通信、Export File に認証済みのCKeyが存在しない場合
    /// </summary>
    public class CLIQAPIAuthenticatedCKeyCannotBeFoundInTheFileException : CLIQAPIBaseException
    {
        /// <summary>
        /// Covers only the authenticated CKey; missing master or replacement CKeys use
        /// CLIQAPIMasterAndReplacementCKeysNotInFileException below, which has its own resource
        /// key.
        /// </summary>
        public CLIQAPIAuthenticatedCKeyCannotBeFoundInTheFileException() : base("") { }

        public CLIQAPIAuthenticatedCKeyCannotBeFoundInTheFileException(Exception innerException) : base("", innerException) { }

        public CLIQAPIAuthenticatedCKeyCannotBeFoundInTheFileException(string message, Exception innerException) : base(message, innerException) { }

        public override string ToUserText()
        {
            return LanguageManager["IDS_API_EXCEPTION_IMPORT_EXPORT_AUTH_CKEY_NOT_IN_FILE"];
        }
    }

    /// <summary>
    /// Signature系API通信、Export File にマスターまたは交換用のCKeyが存在しない場合
    /// </summary>
    public class CLIQAPIMasterAndReplacementCKeysNotInFileException : CLIQAPIBaseException
    {
        public CLIQAPIMasterAndReplacementCKeysNotInFileException() : base("") { }

        public CLIQAPIMasterAndReplacementCKeysNotInFileException(Exception innerException) : base("", innerException) { }

        public CLIQAPIMasterAndReplacementCKeysNotInFileException(string message, Exception innerException) : base(message, innerException) { }

        public override string ToUserText()
        {
            return LanguageManager["IDS_API_EXCEPTION_IMPORT_EXPORT_M_R_CKEY_NOT_IN_FILE"];
        }
    }

    /// <summary>
    /// Signature系API通信、Import File 読みこみ失敗
    /// </summary>
    public class CLIQAPIImportFileException : CLIQAPIBaseException
    {
        /// <summary>
        /// The import counterpart of CLIQAPIExportFileException, with the same constructor shapes;
        /// its key reports a read failure rather than a write failure.
        /// </summary>
        public CLIQAPIImportFileException() : base("") { }

        public CLIQAPIImportFileException(Exception innerException) : base("", innerException) { }

        public CLIQAPIImportFileException(string message, Exception innerException) : base(message, innerException) { }

        public override string ToUserText()
        {
            return LanguageManager["IDS_API_EXCEPTION_IMPORT_EXPORT_IMPORT_FILE_READ_FAIL"];
        }
    }

    /// <summary>
    /// Signature系API通信、Export Dataが正しくない場合
    /// </summary>
    public class CLIQAPIExportDataIsNotValidException : CLIQAPIBaseException
    {
        /// <summary>
        /// Covers the content of export data; failures of the file itself use
        /// CLIQAPIExportFileException or CLIQAPIImportFileException.
        /// </summary>
        public CLIQAPIExportDataIsNotValidException() : base("") { }

        public CLIQAPIExportDataIsNotValidException(Exception innerException) : base("", innerException) { }

        public CLIQAPIExportDataIsNotValidException(string message, Exception innerException) : base(message, innerException) { }

        public override string ToUserText()
        {
            return LanguageManager["IDS_API_EXCEPTION_IMPORT_EXPORT_EXPORT_DATA_IS_INVALID"];
        }
    }

    /// <summary>
    /// Signature系API通信、ExportTypeがFullExportでない
    /// </summary>
    public class CLIQAPIExportTypeIsNotFullExportException : CLIQAPIBaseException
    {
        public CLIQAPIExportTypeIsNotFullExportException() : base("") { }

        public CLIQAPIExportTypeIsNotFullExportException(Exception innerException) : base("", innerException) { }

        public CLIQAPIExportTypeIsNotFullExportException(string message, Exception innerException) : base(message, innerException) { }

        public override string ToUserText()
        {
            // No other class here uses this key; its text, not the class name, is what the user
            // reads when the export type is not full export.
            return LanguageManager["IDS_API_EXCEPTION_IMPORT_EXPORT_SELECTIVE_EXPORT_N_SELECTIVE_REKEY_CKEY_EXPORT_CANT_USE_ERASE_M_CKEY"];
        }
    }
}
