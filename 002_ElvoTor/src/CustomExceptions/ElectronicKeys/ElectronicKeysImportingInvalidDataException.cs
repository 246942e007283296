/*
 * Reports a bad field value found while importing an electronic key. Each constructor stores the
 * key ID, field name and value. They differ only in which base constructor gets the optional
 * message and inner exception. ToString feeds the three values into an ExceptionData built from
 * the exception, while ToUserText shows only a fixed import message, so the details reach the
 * technical text but not the user.
 */
using ElvoTor.CustomExceptions.ElectronicKeys.Base;
using ElvoTor.Utils;
using System;
using ElvoTor.Utils.Exceptions;

namespace ElvoTor.CustomExceptions.ElectronicKeys
{
    /// <summary>
    /// Invalid data being imported exception.
    /// </summary>
    public class ElectronicKeysImportingInvalidDataException : ElectronicKeysBaseException
    {
        public ElectronicKeysImportingInvalidDataException(string electronicKeyID, string field, string value)
            : base()
        {
            ElectronicKeyID = electronicKeyID;
            Field = field;
            Value = value;
        }

        public ElectronicKeysImportingInvalidDataException(string electronicKeyID, string field, string value, Exception innerException)
            : base(innerException)
        {
            ElectronicKeyID = electronicKeyID;
            Field = field;
            Value = value;
        }

        public ElectronicKeysImportingInvalidDataException(string electronicKeyID, string field, string value, string message, Exception innerException)
            : base(message, innerException)
        {
            ElectronicKeyID = electronicKeyID;
            Field = field;
            Value = value;
        }

        #region Properties

        /// <summary>
        /// Only the constructors set these, so the three values stay fixed once the exception is
        /// built.
        /// </summary>
        public string ElectronicKeyID { get; private set; }

        public string Field { get; private set; }

        public string Value { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Each entry is a constant label prefix joined to the value; a null value gives just the
        /// label, because C# concatenation treats null as an empty string.
        /// </summary>
        public override string ToString()
        {
            ExceptionData exceptionToString = new ExceptionData(this);

            exceptionToString.AddCustomData(Constants.EXCEPTION_ELECTRONIC_KEY_ID + ElectronicKeyID);
            exceptionToString.AddCustomData(Constants.EXCEPTION_FIELD + Field);
            exceptionToString.AddCustomData(Constants.EXCEPTION_VALUE + Value);

            return exceptionToString.ToString();
        }

        public override string ToUserText()
        {
            return LanguageManager["ELECTRONIC_KEYS_IMPORTING_EXCEPTION"];
        }

        #endregion
    }
}
