/*
 * Reports a bad field value found while importing a key group, recording the key group ID, field
 * and value. Each constructor stores those values and differs only in which base constructor
 * receives the optional message and inner exception. ToString adds the values to the technical
 * text; ToUserText returns only a fixed import message.
 */
using ElvoTor.CustomExceptions.KeyGroups.Base;
using ElvoTor.Utils;
using System;
using ElvoTor.Utils.Exceptions;

namespace ElvoTor.CustomExceptions.KeyGroups
{
    /// <summary>
    /// Invalid data being imported exception.
    /// </summary>
    public class KeyGroupsImportingInvalidDataException : KeyGroupsBaseException
    {
        public KeyGroupsImportingInvalidDataException(string keyGroupID, string field, string value)
            : base()
        {
            KeyGroupID = keyGroupID;
            Field = field;
            Value = value;
        }

        public KeyGroupsImportingInvalidDataException(string keyGroupID, string field, string value, Exception innerException)
            : base(innerException)
        {
            KeyGroupID = keyGroupID;
            Field = field;
            Value = value;
        }

        public KeyGroupsImportingInvalidDataException(string keyGroupID, string field, string value, string message, Exception innerException)
            : base(message, innerException)
        {
            KeyGroupID = keyGroupID;
            Field = field;
            Value = value;
        }

        #region Properties

        /// <summary>
        /// The private setters are used only in the constructors, so these values stay as passed
        /// in.
        /// </summary>
        public string KeyGroupID { get; private set; }

        public string Field { get; private set; }

        public string Value { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// The ExceptionData is built from this exception, then one labelled entry is added per
        /// value; a null value adds just its label.
        /// </summary>
        public override string ToString()
        {
            ExceptionData exceptionToString = new ExceptionData(this);

            exceptionToString.AddCustomData(Constants.EXCEPTION_KEY_GROUP_ID + KeyGroupID);
            exceptionToString.AddCustomData(Constants.EXCEPTION_FIELD + Field);
            exceptionToString.AddCustomData(Constants.EXCEPTION_VALUE + Value);

            return exceptionToString.ToString();
        }

        public override string ToUserText()
        {
            return LanguageManager["KEY_GROUP_IMPORTING_EXCEPTION"];
        }

        #endregion
    }
}
