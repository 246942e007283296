/*
 * Describes a language without its texts, giving its ID, native name, English name and a flag
 * image. The flag is looked up from the running WPF application's resources by a key built from
 * the ID.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace ElvoTor.Managers.Languages.DataModel
{
    public class LanguageHeaderInformation
    {
        private String m_StrLanguageID;
        private String m_StrLanguageName;
        private String m_StrLanguageEnglishName;

        public LanguageHeaderInformation()
        {

        }

        public string LanguageID
        {
            get
            {
                return m_StrLanguageID;
            }

            set
            {
                m_StrLanguageID = value;
            }
        }

        public string LanguageName
        {
            get
            {
                return m_StrLanguageName;
            }

            set
            {
                m_StrLanguageName = value;
            }
        }

        public string LanguageEnglishName
        {
            get
            {
                return m_StrLanguageEnglishName;
            }

            set
            {
                m_StrLanguageEnglishName = value;
            }
        }

        /// <summary>
        /// Builds the resource key "ICO_FLAG_" + LanguageID, so ID "XX" looks for "ICO_FLAG_XX".
        /// The lookup runs again on every get. FindResource throws when no resource has that key,
        /// and the "as" cast yields null when the resource is not an ImageSource.
        /// </summary>
        public ImageSource LanguageFlag
        {
            get
            {
                return Application.Current.FindResource("ICO_FLAG_" + LanguageID) as ImageSource;
            }
        }
    }
}
