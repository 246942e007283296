/*
 * Exception for a language that could not be loaded, carrying the failing language ID. Its
 * ToString adds the ID to the ExceptionData dump, and ToUserText builds a message key from that ID
 * and translates it.
 */
using ElvoTor.Managers.Languages.Exceptions.Base;
using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.Managers.Languages.Exceptions
{
    public class LanguageManagerLanguageCannotBeLoadedException : LanguageManagerBaseException
    {
        /// <summary>
        /// Set only by the constructors, because the setter is private.
        /// </summary>
        private String m_StrIDLanguage;

        //
        // Constructors
        //

        public LanguageManagerLanguageCannotBeLoadedException(String idLanguage) : base()
        {
            this.IDLanguage = idLanguage;
        }

        public LanguageManagerLanguageCannotBeLoadedException(String idLanguage, Exception innerException) : base("", innerException)
        {
            this.IDLanguage = idLanguage;
        }

        public LanguageManagerLanguageCannotBeLoadedException(String idLanguage, String message, Exception innerException) : base(message, innerException)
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
                return m_StrIDLanguage;
            }

            private set
            {
                m_StrIDLanguage = value;
            }
        }

        //
        // Methods
        //

        public override string ToString()
        {
            // ExceptionData collects the standard details of this exception; the ID is added as an
            // extra "IDLanguage : id" line.
            ExceptionData l_ExceptionData = new ExceptionData(this);

            l_ExceptionData.AddCustomData("IDLanguage : " + IDLanguage);

            return l_ExceptionData.ToString();
        }

        public override string ToUserText()
        {
            // The ID is put into the key template with string.Format before the lookup, so it
            // becomes part of the key. The base class's not-found fallback is not used here, so a
            // missing text comes back with the "-*" marker.
            return LanguageManager[string.Format(ExceptionTypes.LANGUAGE_MANAGER_FILE_CANNOT_BE_LOADED, this.IDLanguage)];
        }
    }
}
