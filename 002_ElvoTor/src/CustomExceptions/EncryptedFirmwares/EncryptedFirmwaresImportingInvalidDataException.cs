/*
 * Reports a bad field value found while importing encrypted firmware, recording the firmware type,
 * field and value. The three constructors store the same values and differ only in what reaches
 * the base: nothing, an inner exception, or a message plus an inner exception. ToString adds the
 * values to the technical text; ToUserText returns only a fixed message.
 */
using ElvoTor.CustomExceptions.Encryptedfirmwares.Base;
using ElvoTor.Utils;
using System;
using ElvoTor.Utils.Exceptions;

namespace ElvoTor.CustomExceptions.EncryptedFirmwares
{
    /// <summary>
    /// Invalid data being imported exception.
    /// </summary>
    public class EncryptedFirmwaresImportingInvalidDataException : EncryptedfirmwaresBaseException
    {
        public EncryptedFirmwaresImportingInvalidDataException(string firmwareType, string field, string value)
            : base()
        {
            FirmwareType = firmwareType;
            Field = field;
            Value = value;
        }

        public EncryptedFirmwaresImportingInvalidDataException(string firmwareType, string field, string value, Exception innerException)
            : base(innerException)
        {
            FirmwareType = firmwareType;
            Field = field;
            Value = value;
        }

        public EncryptedFirmwaresImportingInvalidDataException(string firmwareType, string field, string value, string message, Exception innerException)
            : base(message, innerException)
        {
            FirmwareType = firmwareType;
            Field = field;
            Value = value;
        }

        #region Properties

        /// <summary>
        /// The private setters are used only by the constructors, so these values stay as given
        /// when the exception is built.
        /// </summary>
        public string FirmwareType { get; private set; }

        public string Field { get; private set; }

        public string Value { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Builds the text from the exception itself and then adds each labelled value; a null
        /// property adds only its label prefix.
        /// </summary>
        public override string ToString()
        {
            ExceptionData exceptionToString = new ExceptionData(this);

            exceptionToString.AddCustomData(Constants.EXCEPTION_FIRMWARE_TYPE + FirmwareType);
            exceptionToString.AddCustomData(Constants.EXCEPTION_FIELD + Field);
            exceptionToString.AddCustomData(Constants.EXCEPTION_VALUE + Value);

            return exceptionToString.ToString();
        }

        public override string ToUserText()
        {
            return LanguageManager["ENCRYPTED_FIRMWARE_IMPORTING_EXCEPTION"];
        }

        #endregion
    }
}
