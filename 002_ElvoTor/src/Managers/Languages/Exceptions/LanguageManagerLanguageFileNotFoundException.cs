/*
 * Exception for a language whose file was not found, carrying the language ID that was requested.
 * ToString includes the ID in the ExceptionData dump, and ToUserText formats it into a message key
 * that is then translated.
 */
using ElvoTor.Managers.Languages.Exceptions.Base;
using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.Managers.Languages.Exceptions
{
    public class LanguageManagerLanguageFileNotFoundException : LanguageManagerBaseException
    {
        /// <summary>
        /// Holds the requested language ID behind the IDLanguage property, which only the
        /// constructors can set.
        /// </summary>
        private String m_StrLanguageType;

        //
        // Constructors
        //

        public LanguageManagerLanguageFileNotFoundException(String idLanguage) : base()
        {
            this.IDLanguage = idLanguage;
        }

        public LanguageManagerLanguageFileNotFoundException(String idLanguage, Exception innerException) : base("", innerException)
        {
            this.IDLanguage = idLanguage;
        }

        public LanguageManagerLanguageFileNotFoundException(String idLanguage, String message, Exception innerException) : base(message, innerException)
        {
            this.IDLanguage = idLanguage;
        }

        //
        // Properties
        //

        public String IDLanguage
        {
            get
            {
                return m_StrLanguageType;
            }

            private set
            {
                m_StrLanguageType = value;
            }
        }

        //
        // Methods
        //

        public override string ToString()
        {
            // The ID is appended as a custom line so that it appears in the technical dump next to
            // the standard exception data.
            ExceptionData l_ExceptionData = new ExceptionData(this);

            l_ExceptionData.AddCustomData("IDLanguage : " + IDLanguage);

            return l_ExceptionData.ToString();
        }

        public override string ToUserText()
        {
            // The template is formatted with the ID first and then looked up. Because the
            // missing-text marker is not checked, an untranslated key is returned as "-*" followed
            // by the formatted key.
            return LanguageManager[string.Format(ExceptionTypes.LANGUAGE_MANAGER_CANNOT_FIND_LANGUAGE_FILE, this.IDLanguage)];
        }
    }
}
