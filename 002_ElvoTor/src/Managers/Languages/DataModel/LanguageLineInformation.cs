/*
 * A property bag for one typed line: a LanguageLineType, a language ID with its native and English
 * names, and a group, text ID and text value. Nothing in this class checks or links the values, so
 * any combination may be set.
 */
using ElvoTor.Managers.Languages.Types;
using System;

namespace ElvoTor.Managers.Languages.DataModel
{
    public class LanguageLineInformation
    {
        /// <summary>
        /// Tells which kind of line this is; it defaults to the enum's zero value until set.
        /// </summary>
        private LanguageLineType m_LineType;
        /// <summary>
        /// Language ID, in the same form as LanguageFileInformation.LanguageID and
        /// LanguageHeaderInformation.LanguageID.
        /// </summary>
        private String m_StrDataLanguage;
        private String m_StrDataLanguageName;
        private String m_StrDataLanguageEnglishName;
        /// <summary>
        /// Group name, which corresponds to the outer key of LanguageFileInformation.Texts.
        /// </summary>
        private String m_StrGroup;
        /// <summary>
        /// Text ID within the group, which corresponds to the inner key of the group's dictionary.
        /// </summary>
        private String m_StrTextID;
        /// <summary>
        /// The text itself; the manager turns each literal backslash-n in a stored text into a line
        /// break only when the text is read.
        /// </summary>
        private String m_StrTextValue;

        public LanguageLineInformation()
        {
            
        }

        public LanguageLineType LineType
        {
            get
            {
                return m_LineType;
            }

            set
            {
                m_LineType = value;
            }
        }

        public string DataLanguage
        {
            get
            {
                return m_StrDataLanguage;
            }

            set
            {
                m_StrDataLanguage = value;
            }
        }

        public string DataLanguageName
        {
            get
            {
                return m_StrDataLanguageName;
            }

            set
            {
                m_StrDataLanguageName = value;
            }
        }

        public string DataLanguageEnglishName
        {
            get
            {
                return m_StrDataLanguageEnglishName;
            }

            set
            {
                m_StrDataLanguageEnglishName = value;
            }
        }

        public string Group
        {
            get
            {
                return m_StrGroup;
            }

            set
            {
                m_StrGroup = value;
            }
        }

        public string TextID
        {
            get
            {
                return m_StrTextID;
            }

            set
            {
                m_StrTextID = value;
            }
        }

        public string TextValue
        {
            get
            {
                return m_StrTextValue;
            }

            set
            {
                m_StrTextValue = value;
            }
        }
    }
}
