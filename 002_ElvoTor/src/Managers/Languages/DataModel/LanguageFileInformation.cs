/*
 * Holds the texts of one loaded language as a two-level dictionary, first keyed by group and then
 * by text ID, along with the language's ID, native name and English name. The constructor starts
 * with an empty dictionary, so lookups work before anything is loaded.
 */
using System;
using System.Collections.Generic;

namespace ElvoTor.Managers.Languages.DataModel
{
    public class LanguageFileInformation : IDisposable
    {
        /// <summary>
        /// Outer key is the group name and inner key the text ID, so Texts["G"]["T"] is text T in
        /// group G; the manager splits its keys at the first dot to match this layout.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> m_Texts;
        private String m_StrLanguageID;
        private String m_StrLanguageName;
        private String m_StrLanguageEnglishName;

        public LanguageFileInformation()
        {
            Texts = new Dictionary<string, Dictionary<string, string>>();
        }

        /// <summary>
        /// Only empties the outer dictionary, leaving the object usable with no texts; the ID and
        /// name fields keep their values.
        /// </summary>
        public void Dispose()
        {
            Texts.Clear();
        }

        public Dictionary<string, Dictionary<string, string>> Texts
        {
            get { return m_Texts; }
            set { m_Texts = value; }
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

    }
}
