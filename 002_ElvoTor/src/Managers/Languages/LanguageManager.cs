/*
 * Keeps the texts of one loaded language and answers lookups by key. LoadAvailableLanguages scans
 * the languages folder and records an ID and a header for each file. ActivateDefaultLanguage
 * checks its chosen ID against that list, so it must run after the scan, then loads that language
 * or falls back to Spanish. The indexers pass keys to GetText, which reads the current
 * LanguageFileInformation; LoadLanguage swaps that object out as a whole. A missing key comes back
 * as "-*" plus the key, which TextNotFound detects. The location and log managers are fetched from
 * the service locator on first use.
 */
using ElvoTor.Managers.Base;
using ElvoTor.Managers.Languages.DataModel;
using ElvoTor.Managers.Languages.Exceptions;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Languages.Types;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace ElvoTor.Managers.Languages
{
    public class LanguageManager : ManagerBase, ILanguageManager
    {
        /// <summary>
        /// Starts as an empty instance with a null LanguageID, so every lookup misses until a
        /// language is loaded.
        /// </summary>
        private LanguageFileInformation m_LanguageFileInformation;
        private Object m_LockInstance;
        private ILocationManager m_LocationManagerAux;
        private ILogManager m_LogManagerAux;
        private LanguageHeaderInformation m_DefaultLanguageHeader;
        /// <summary>
        /// One header for each language file found, kept at the same index as its ID in
        /// m_AvailableLanguagesIDs because both are added in the same loop.
        /// </summary>
        private readonly ObservableCollection<LanguageHeaderInformation> m_AvailableLanguages;
        private ObservableCollection<string> m_AvailableLanguagesIDs;
        /// <summary>
        /// The ID that ActivateDefaultLanguage checks against the available list.
        /// </summary>
        private string m_DefaultLanguage = LanguageTypes.Spanish;

        /// <summary>
        /// Numbers of the texts asked for by number (this[int]); the language files hold none of
        /// them, so they come back as not found.
        /// </summary>
        public enum LABELS
        {
            CYLINDERLIST_FIX_EXTERNAL_ID,
            CYLINDERLIST_REMAKE_CONFIRM_QUESTION,
            CYLINDERS_CANNOT_MOVE_UNTIL_ALL_SELECTED_IN_GROUP,
            CYLINDERS_CYLINDER_GROUPS_CONFIRM_QUESTION,
            CYLINDERS_DB_CONNECT_ERROR,
            CYLINDERS_DELETION_FINISHED,
            CYLINDERS_NOT_ALLOWED_FILTERED,
            LIMIT_CYLINDERS_EXCEEDED,
            MESSAGE_DIALOG_FEATURE_DEMO,
            VIEW_PROGRESS_WAIT_PROCESS_DELETING_CYLINDERS,
            VIEW_PROGRESS_WAIT_PROCESS_MESSAGE,
        }

        //
        // Constructors
        //

        public LanguageManager()
        {
            m_LanguageFileInformation = new LanguageFileInformation();
            m_LockInstance = new Object();

            m_AvailableLanguages = new ObservableCollection<LanguageHeaderInformation>();
            this.AvailableLanguagesIDs = new ObservableCollection<string>();
        }

        //
        // Dispose methods
        //

        public override void Dispose()
        {
            // Clears the loaded texts and both language lists, so the instance answers every
            // lookup as not found afterwards.
            m_LockInstance = null;

            m_LanguageFileInformation.Dispose();

            this.AvailableLanguages.Clear();
            this.AvailableLanguagesIDs.Clear();
        }

        //
        // Properties
        //

        public string IDLanguage
        {
            get { return m_LanguageFileInformation.LanguageID; }
        }

        public ObservableCollection<LanguageHeaderInformation> AvailableLanguages
        {
            get { return m_AvailableLanguages; }
        }

        public string GermanId
        {
            get { return LanguageTypes.German; }
        }

        public string ItalianId
        {
            get { return LanguageTypes.Italian; }
        }

        public string PortugueseId
        {
            get { return LanguageTypes.Portuguese; }
        }

        public string RussianId
        {
            get { return LanguageTypes.Russian; }
        }

        public string SpanishId
        {
            get { return LanguageTypes.Spanish; }
        }

        public string SpanishMexicoId
        {
            get { return LanguageTypes.SpanishMexico; }
        }

        public string TurkishId
        {
            get { return LanguageTypes.Turkish; }
        }

        public string this[string textID]
        {
            get
            {
                string l_StrResult;

                // The key is upper-cased before lookup, so "main.title" and "MAIN.TITLE" find the
                // same entry. A null key throws here.
                l_StrResult = this.GetText(textID.ToUpper());

                // A miss returns the key as the caller wrote it, before upper-casing, behind the
                // "-*" marker. For example, a missing "a.b" gives "-*a.b".
                if (l_StrResult == null)
                    return "-*" + textID;
                else
                    return l_StrResult;
            }
        }

        public string this[int textNumber]
        {
            // The number is turned into its decimal text, so 7 looks up key "7"; having no dot,
            // that key is searched in the group with the empty name.
            get { return this[textNumber.ToString()]; }
        }

        private ILocationManager LocationManager
        {
            get
            {
                // The manager is resolved once and cached; later gets reuse the same instance.
                if (m_LocationManagerAux == null)
                {
                    m_LocationManagerAux = ServiceLocator.Current.GetService<ILocationManager>();
                }

                return m_LocationManagerAux;
            }
        }

        private ILogManager LogManager
        {
            get
            {
                if (m_LogManagerAux == null)
                {
                    m_LogManagerAux = ServiceLocator.Current.GetService<ILogManager>();
                }

                return m_LogManagerAux;
            }
        }

        public LanguageHeaderInformation DefaultLanguageHeader
        {
            get
            {
                return m_DefaultLanguageHeader;
            }

            set
            {
                m_DefaultLanguageHeader = value;
            }
        }

        //
        // Public Methods
        //

        public void LoadAvailableLanguages()
        {
            string[] l_AvailableFiles;

            LanguageHeaderInformation l_LanguageHeader;
            String l_StrID;
            Int32 l_Index;
            Int32 l_MaxFiles;

            // The search covers only the top level of the languages folder, not its subfolders.
            l_AvailableFiles = System.IO.Directory.GetFiles(this.LocationManager.GetLanguagesLocation(), LocationFileNameTypes.MASK_LANGUAGE, SearchOption.TopDirectoryOnly);

            l_MaxFiles = l_AvailableFiles.Length;

            LogManager.LogTechnical("MaxFiles : " + l_MaxFiles.ToString());

            for (l_Index = 0; l_Index < l_MaxFiles; l_Index++)
            {
                LogManager.LogTechnical("AvailableFiles : " + l_AvailableFiles[l_Index]);

                // The ID is the file name after "Language_" and before its extension.
                l_StrID = Path.GetFileNameWithoutExtension(l_AvailableFiles[l_Index]).Substring(9);

                LogManager.LogTechnical("ID = " + l_StrID);

                // Entries are appended; nothing clears either list first, so each call adds every
                // file again.
                m_AvailableLanguagesIDs.Add(l_StrID);

                LanguageLoader l_Loader = new LanguageLoader(this.LocationManager);

                LogManager.LogTechnical("Inside of AvailableLanguages loop");

                // Each file's header is read by a new loader; its texts are not loaded here.
                l_LanguageHeader = l_Loader.LoadHeader(l_StrID);

                LogManager.LogTechnical("Crossed l_LanguageLoader.LoadHeader(l_StrID)");

                this.AvailableLanguages.Add(l_LanguageHeader);
            }
        }

        public void LoadLanguage(string idLanguage)
        {
            LogManager.LogTechnical("Load language : " + idLanguage);

            // The message is itself a lookup, so if no language is loaded yet it comes back as the
            // "-*" not-found form of its key.
            if (string.IsNullOrEmpty(idLanguage))
                throw new ArgumentException(this[LanguageGroupTypeTypes.EXCEPTION_LANGUAGE_ID_MUST_BE_NOT_EMPTY]);

            // Asking for the language that is already loaded does nothing, which avoids a reload;
            // the first load always runs because the initial ID is null.
            if (m_LanguageFileInformation.LanguageID == idLanguage)
                return;

            LanguageLoader l_LanguageLoader = new LanguageLoader(this.LocationManager);

            // The loader's result replaces the whole text set; if it throws, the previous language
            // stays loaded.
            m_LanguageFileInformation = l_LanguageLoader.LoadLanguage(idLanguage);

            LogManager.LogTechnical("Crossed l_LanguageLoader.LoadLanguage(idLanguage)");
        }

        public string ActivateDefaultLanguage()
        {
            string l_DefaultLanguage;

            l_DefaultLanguage = Utils.WindowsLanguageDetector.GetLanguageID();

            l_DefaultLanguage = m_DefaultLanguage;

            LogManager.LogTechnical("Detect language " + l_DefaultLanguage);

            LanguageLoader l_LanguageLoader = new LanguageLoader(this.LocationManager);

            // The list is empty until LoadAvailableLanguages has run, so calling this method first
            // always takes the Spanish branch.
            if (m_AvailableLanguagesIDs.IndexOf(l_DefaultLanguage) != -1)
            {
                LogManager.LogTechnical("Detect language is available");

                this.LoadLanguage(l_DefaultLanguage);
                // The header is read by a separate loader call, apart from the texts loaded just
                // above.
                this.DefaultLanguageHeader = l_LanguageLoader.LoadHeader(l_DefaultLanguage);
            }
            else
            {
                LogManager.LogTechnical("Detect language is NOT available");

                this.LoadLanguage(LanguageTypes.Spanish);
                this.DefaultLanguageHeader = l_LanguageLoader.LoadHeader(LanguageTypes.Spanish);
            }

            // Returns the ID recorded in the loaded file's information, not the ID that was
            // requested.
            return m_LanguageFileInformation.LanguageID;
        }

        //
        // Auxiliar methods
        //

        public bool TextNotFound(string text)
        {
            // True only when the string begins with the "-*" marker that the indexer puts before a
            // missing key.
            if (text.IndexOf("-*") == -1)
                return false;

            // The comparison is ordinal, so the current culture cannot change whether the marker
            // matches. A null argument throws at the IndexOf call above.
            if (!text.StartsWith("-*", StringComparison.Ordinal))
                return false;

            return true;
        }

        //
        // Internal Properties
        //


        private ObservableCollection<string> AvailableLanguagesIDs
        {
            get
            {
                return m_AvailableLanguagesIDs;
            }

            set
            {
                m_AvailableLanguagesIDs = value;
            }
        }

        //
        // Private Methods
        //

        private String GetText(string idText)
        {
            Int32 l_Index;
            String l_StrGroup;
            String l_StrID;
            Dictionary<string, string> l_Group;
            String l_StrResult;

            // Keys have the form GROUP.ID split at the first dot, so "A.B.C" looks up ID "B.C" in
            // group "A"; a key without a dot stands in the group without a name.
            l_Index = idText.IndexOf('.');

            // For "MENU.OPEN", l_Index is 4, so the group is "MENU" and the ID is "OPEN"; a key
            // with no dot uses the empty group name.
            l_StrGroup = l_Index == -1 ? "" : idText.Substring(0, l_Index);

            // With no dot, l_Index + 1 is 0, so the ID is the whole key.
            l_StrID = idText.Substring(l_Index + 1);

            if (!m_LanguageFileInformation.Texts.TryGetValue(l_StrGroup, out l_Group))
                return null;

            if (!l_Group.TryGetValue(l_StrID, out l_StrResult))
                return null;

            // Convert the string to multi-line support
            l_StrResult = l_StrResult.Replace("\\n", System.Environment.NewLine);

            return l_StrResult;
        }
    }
}
