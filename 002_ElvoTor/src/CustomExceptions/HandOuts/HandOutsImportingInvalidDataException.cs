/*
 * Reports a bad field value found while importing a hand-out, which is identified by key type, key
 * ID and person ID. Each constructor stores those three identifiers plus the field and value. They
 * differ only in which base constructor gets the optional message and inner exception. ToString
 * carries all five values into the technical text; ToUserText shows a fixed message without them.
 */
using ElvoTor.CustomExceptions.HandOuts.Base;
using ElvoTor.Utils;
using System;
using ElvoTor.Utils.Exceptions;

namespace ElvoTor.CustomExceptions.HandOuts
{
    /// <summary>
    /// Invalid data being imported exception.
    /// </summary>
    public class HandOutsImportingInvalidDataException : HandOutsBaseException
    {
        /// <summary>
        /// The person ID parameter is named IdPerson and stored in IDPerson. The argument order is
        /// key type, key ID, person ID, field, value; all five are strings, so swapping the two IDs
        /// would still compile.
        /// </summary>
        public HandOutsImportingInvalidDataException(string keyType, string idKey, string IdPerson, string field, string value)
            : base()
        {
            KeyType = keyType;
            IDKey = idKey;
            IDPerson = IdPerson;
            Field = field;
            Value = value;
        }

        public HandOutsImportingInvalidDataException(string keyType, string idKey, string IdPerson, string field, string value, Exception innerException)
            : base(innerException)
        {
            KeyType = keyType;
            IDKey = idKey;
            IDPerson = IdPerson;
            Field = field;
            Value = value;
        }

        public HandOutsImportingInvalidDataException(string keyType, string idKey, string IdPerson, string field, string value, string message, Exception innerException)
            : base(message, innerException)
        {
            KeyType = keyType;
            IDKey = idKey;
            IDPerson = IdPerson;
            Field = field;
            Value = value;
        }

        #region Properties

        public string KeyType { get; private set; }

        public string IDKey { get; private set; }

        public string IDPerson { get; private set; }

        public string Field { get; private set; }

        public string Value { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// After the ExceptionData is built from this exception, five labelled entries are added; a
        /// null identifier adds only its label.
        /// </summary>
        public override string ToString()
        {
            ExceptionData exceptionToString = new ExceptionData(this);

            exceptionToString.AddCustomData(Constants.EXCEPTION_KEY_TYPE + KeyType);
            exceptionToString.AddCustomData(Constants.EXCEPTION_ID_KEY + IDKey);
            exceptionToString.AddCustomData(Constants.EXCEPTION_ID_PERSON + IDPerson);
            exceptionToString.AddCustomData(Constants.EXCEPTION_FIELD + Field);
            exceptionToString.AddCustomData(Constants.EXCEPTION_VALUE + Value);

            return exceptionToString.ToString();
        }

        public override string ToUserText()
        {
            return LanguageManager["HAND_OUT_IMPORTING_EXCEPTION"];
        }

        #endregion
    }
}
