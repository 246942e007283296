using ElvoTor.Utils.Exceptions;
using System;

/******************************
 * ElvoTor.Managers.Logs.Exceptions.Base
 * Class: LogManagerBaseException
 * 
 * Description: LogManagerBaseException.
 * 
 ******************************/
namespace ElvoTor.Managers.Logs.Exceptions.Base
{
    /// <summary>
    /// LogManagerBaseException
    /// </summary>
    public class LogManagerBaseException : CustomException
    {
        #region INITIALIZATION

        /// <summary>
        /// LogManagerBaseException
        /// </summary>
        public LogManagerBaseException() : base("", null)
        {
        }

        /// <summary>
        /// LogManagerBaseException
        /// </summary>
        /// <param name="innerException"></param>
        public LogManagerBaseException(Exception innerException) : base("", innerException)
        {
        }

        /// <summary>
        /// LogManagerBaseException
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        public LogManagerBaseException(string message, Exception innerException) : base(message, innerException)
        {
        }

        #endregion

        #region METHODS

        /// <summary>
        /// ToUserText
        /// </summary>
        /// <returns>string</returns>
        public override string ToUserText()
        {
            // The same localized text is shown to the user for every log manager exception,
            // whatever message or inner exception it carries.
            return LanguageManager["LOG_ERROR_GENERAL_001_TEXT"];
        }

        #endregion
    }
}
