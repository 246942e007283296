using System;
using System.Collections.Generic;
using System.Text;

namespace ElvoTor.Utils.Exceptions
{
    /// <summary>
    /// Technical description of an exception: its type, message, stack trace and inner exception,
    /// plus the custom data lines that each exception adds.
    /// </summary>
    public class ExceptionData
    {
        #region Fields
        private readonly Exception exception;

        private readonly List<string> customData = new List<string>();
        #endregion

        #region Ctor
        /// <summary>
        /// ExceptionData
        /// </summary>
        public ExceptionData(Exception exception)
        {
            this.exception = exception;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Adds a line of custom data.
        /// </summary>
        public void AddCustomData(string data)
        {
            customData.Add(data);
        }

        /// <summary>
        /// Text with the type, message, custom data, stack trace and inner exception.
        /// </summary>
        public override string ToString()
        {
            StringBuilder text = new StringBuilder();

            text.AppendLine(exception.GetType().FullName + ": " + exception.Message);

            foreach (string data in customData)
            {
                text.AppendLine(data);
            }

            if (exception.StackTrace != null)
            {
                text.AppendLine(exception.StackTrace);
            }

            if (exception.InnerException != null)
            {
                text.AppendLine("Inner exception: " + exception.InnerException.ToString());
            }

            return text.ToString();
        }
        #endregion
    }
}
