using System;

using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Utils.Exceptions
{
    /// <summary>
    /// Base of the program's own exceptions: each one gives a text for the user through the
    /// language manager, and ToString gives the technical details for the log.
    /// </summary>
    public abstract class CustomException : Exception
    {
        #region Ctor
        /// <summary>
        /// CustomException
        /// </summary>
        public CustomException()
            : base()
        {
        }

        /// <summary>
        /// CustomException
        /// </summary>
        public CustomException(Exception innerException)
            : base("", innerException)
        {
        }

        /// <summary>
        /// CustomException
        /// </summary>
        public CustomException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Language manager that gives the user texts.
        /// </summary>
        protected ILanguageManager LanguageManager
        {
            get
            {
                return ServiceLocator.Current.GetService<ILanguageManager>();
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Text shown to the user for this exception.
        /// </summary>
        public abstract string ToUserText();

        /// <summary>
        /// Technical details of the exception.
        /// </summary>
        public override string ToString()
        {
            return new ExceptionData(this).ToString();
        }
        #endregion
    }
}
