/*
 * Reports a bad field value found while importing a key line, recording the key line ID, field and
 * value. All three constructors store these values; they differ only in whether a message and an
 * inner exception go to the base. ToString exposes the values in the technical text, whereas
 * ToUserText gives the user a fixed import message.
 */
using ElvoTor.CustomExceptions.KeyLines.Base;
using ElvoTor.Utils;
using System;
using ElvoTor.Utils.Exceptions;

namespace ElvoTor.CustomExceptions.KeyLines
{
    /// <summary>
    /// Invalid data being imported exception.
    /// </summary>
    public class KeyLinesImportingInvalidDataException : KeyLinesBaseException
    {
        public KeyLinesImportingInvalidDataException(string keyLineID, string field, string value)
            : base()
        {
            KeyLineID = keyLineID;
            Field = field;
            Value = value;
        }

        public KeyLinesImportingInvalidDataException(string keyLineID, string field, string value, Exception innerException)
            : base(innerException)
        {
            KeyLineID = keyLineID;
            Field = field;
            Value = value;
        }

        public KeyLinesImportingInvalidDataException(string keyLineID, string field, string value, string message, Exception innerException)
            : base(message, innerException)
        {
            KeyLineID = keyLineID;
            Field = field;
            Value = value;
        }

        #region Properties

        /// <summary>
        /// Assigned only by the constructors, so the values never change after construction.
        /// </summary>
        public string KeyLineID { get; private set; }

        public string Field { get; private set; }

        public string Value { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Wraps this exception in ExceptionData and adds one prefixed entry per value; with a null
        /// value the entry is just the constant prefix.
        /// </summary>
        public override string ToString()
        {
            ExceptionData exceptionToString = new ExceptionData(this);

            exceptionToString.AddCustomData(Constants.EXCEPTION_KEY_LINE_ID + KeyLineID);
            exceptionToString.AddCustomData(Constants.EXCEPTION_FIELD + Field);
            exceptionToString.AddCustomData(Constants.EXCEPTION_VALUE + Value);

            return exceptionToString.ToString();
        }

        public override string ToUserText()
        {
            return LanguageManager["KEY_LINE_IMPORTING_EXCEPTION"];
        }

        #endregion
    }
}
