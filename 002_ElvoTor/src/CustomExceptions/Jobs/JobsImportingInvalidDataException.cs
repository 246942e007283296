/*
 * Reports a bad field value found while importing a job, recording the job ID, field and value.
 * The constructors store the same three values and differ only in whether a message and inner
 * exception reach the base. ToString includes the values in the technical text, but ToUserText
 * returns a fixed message without them.
 */
using ElvoTor.CustomExceptions.Jobs.Base;
using ElvoTor.Utils;
using System;
using ElvoTor.Utils.Exceptions;

namespace ElvoTor.CustomExceptions.Jobs
{
    /// <summary>
    /// Invalid data being imported exception.
    /// </summary>
    public class JobsImportingInvalidDataException : JobsBaseException
    {
        public JobsImportingInvalidDataException(string jobID, string field, string value)
            : base()
        {
            JobID = jobID;
            Field = field;
            Value = value;
        }

        public JobsImportingInvalidDataException(string jobID, string field, string value, Exception innerException)
            : base(innerException)
        {
            JobID = jobID;
            Field = field;
            Value = value;
        }

        public JobsImportingInvalidDataException(string jobID, string field, string value, string message, Exception innerException)
            : base(message, innerException)
        {
            JobID = jobID;
            Field = field;
            Value = value;
        }

        #region Properties

        /// <summary>
        /// Only the constructors set these, so they stay as given.
        /// </summary>
        public string JobID { get; private set; }

        public string Field { get; private set; }

        public string Value { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Each entry joins a constant label to its value; a null value contributes just the label.
        /// </summary>
        public override string ToString()
        {
            ExceptionData exceptionToString = new ExceptionData(this);

            exceptionToString.AddCustomData(Constants.EXCEPTION_JOB_ID + JobID);
            exceptionToString.AddCustomData(Constants.EXCEPTION_FIELD + Field);
            exceptionToString.AddCustomData(Constants.EXCEPTION_VALUE + Value);

            return exceptionToString.ToString();
        }

        public override string ToUserText()
        {
            return LanguageManager["JOB_IMPORTING_EXCEPTION"];
        }

        #endregion
    }
}
