/*
 * Reads the user-interface culture of the current thread and returns its two-letter ISO language
 * code, such as "es" for a Spanish culture. The class has no state, and the only method is static.
 */
using System;
using System.Globalization;

namespace ElvoTor.Managers.Languages.Utils
{
    public class WindowsLanguageDetector
    {
        //
        // Constructors
        //

        public WindowsLanguageDetector()
        {

        }

        //
        // Public methods
        //

        static public String GetLanguageID()
        {
            CultureInfo currentCulture;
            String l_StrResult;

            currentCulture = CultureInfo.CurrentUICulture;

            // Only the language part is kept, so regional cultures such as es-ES and es-MX both
            // give "es".
            l_StrResult = currentCulture.TwoLetterISOLanguageName;

            return l_StrResult;
        }
    }
}
