using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.Managers.Database.Exceptions
{
    /// <summary>
    /// Definition of Manager's exception for case when a value of database rows cannot be converted.
    /// </summary>
    public class DatabaseManagerErrorDatabaseRowsValueConversionException : DatabaseManagerBaseException
    {
        /// <summary>
        /// Conversion type
        /// </summary>
        public string ConversionType { get; private set; }

        /// <summary>
        /// Row index.
        /// </summary>
        public int RowIndex { get; private set; }

        /// <summary>
        /// Field index.
        /// </summary>
        public int FieldIndex { get; private set; }
        /// <summary>
        /// Constructor.
        /// </summary>
        public DatabaseManagerErrorDatabaseRowsValueConversionException(string conversionType, int rowIndex, int fieldIndex) : base(String.Empty, null)
        {
            // Every constructor sets these three values because ToString reports them whether or
            // not a message or inner exception was given.
            ConversionType = conversionType;
            RowIndex = rowIndex;
            FieldIndex = fieldIndex;
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="conversionType">conversion type</param>
        /// <param name="rowIndex">row index</param>
        /// <param name="fieldIndex">field index</param>
        /// <param name="innerException">inner exception</param>
        public DatabaseManagerErrorDatabaseRowsValueConversionException(string conversionType, int rowIndex, int fieldIndex, Exception innerException) : base(String.Empty, innerException)
        {
            ConversionType = conversionType;
            RowIndex = rowIndex;
            FieldIndex = fieldIndex;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="conversionType">conversion type</param>
        /// <param name="rowIndex">row index</param>
        /// <param name="fieldIndex">field index</param>
        /// <param name="message">exception message</param>
        /// <param name="innerException">inner exception</param>
        public DatabaseManagerErrorDatabaseRowsValueConversionException(string conversionType, int rowIndex, int fieldIndex, string message, Exception innerException) : base(message, innerException)
        {
            ConversionType = conversionType;
            RowIndex = rowIndex;
            FieldIndex = fieldIndex;
        }

        /// <summary>
        /// Adds the conversion type and the row and field indices to the exception text, so a log
        /// shows which cell failed to convert. For example, row 3 and field 1 appear as "Row index:
        /// 3" and "Field index: 1".
        /// </summary>
        public override string ToString()
        {
            // The extra lines are appended to the data built from this exception rather than to
            // base.ToString(), so the log format stays the one ExceptionData produces.
            ExceptionData exder=new ExceptionData(this);

            exder.AddCustomData($"Conversion type: {ConversionType}");
            exder.AddCustomData($"Row index: {RowIndex}");
            exder.AddCustomData($"Field index: {FieldIndex}");

            return exder.ToString();
        }
        /// <summary>
        /// Returns exception text localized and intended for displaying to user. Derived classes can override this method to return specific text.
        /// </summary>
        /// <returns>exception text</returns>
        public override string ToUserText()
        {
            // The user text is generic and does not include the row or field; those appear only in
            // ToString.
            return LanguageManager["Managers_DatabaseManager_ErrorDatabaseRowsValueConversionException"];
        }
    }
}
