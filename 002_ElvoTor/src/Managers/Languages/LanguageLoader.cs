/*
 * Loads language files from the folder the location manager reports. ReadLines turns every line of
 * one file into a LanguageLineInformation through ParseLine, and LoadHeader and LoadLanguage each
 * walk that list. Every call reads and parses the whole file again, since nothing is cached
 * between calls. A missing file raises LanguageManagerLanguageFileNotFoundException, while a
 * failure during reading or parsing comes out wrapped in
 * LanguageManagerLanguageCannotBeLoadedException.
 */
using ElvoTor.Managers.Languages.DataModel;
using ElvoTor.Managers.Languages.Exceptions;
using ElvoTor.Managers.Languages.Types;
using ElvoTor.Managers.Locations.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ElvoTor.Managers.Languages
{
    /// <summary>
    /// Reads the language files of the languages folder. A file holds a header line
    /// "LANGUAGE=ID|Name|English name" and text lines "KEY=Text", KEY being GROUP.ID or a key
    /// without a dot, with "\r" and "\n" standing for line breaks; lines starting with ';' are
    /// comments.
    /// </summary>
    public class LanguageLoader
    {
        /// <summary>
        /// Compared with the upper-cased key, so 'language=' and 'Language=' also start the header.
        /// </summary>
        private const string HEADER_KEY = "LANGUAGE";
        private const char COMMENT_MARK = ';';

        /// <summary>
        /// Set once by the constructor and not checked there; ReadLines asks it for the folder on
        /// every load.
        /// </summary>
        private ILocationManager m_LocationManager;

        //
        // Constructors
        //

        public LanguageLoader(ILocationManager locationManager)
        {
            m_LocationManager = locationManager;
        }

        //
        // Public Methods
        //

        /// <summary>
        /// Reads only the header of the language's file.
        /// </summary>
        public LanguageHeaderInformation LoadHeader(string idLanguage)
        {
            // A file without a header line gives back this object with its fields never set. The
            // first header wins because the loop stops there, though ReadLines has already parsed
            // the whole file.
            LanguageHeaderInformation l_Header = new LanguageHeaderInformation();

            foreach (LanguageLineInformation l_Line in ReadLines(idLanguage))
            {
                if (l_Line.LineType == LanguageLineType.Header)
                {
                    l_Header.LanguageID = l_Line.DataLanguage;
                    l_Header.LanguageName = l_Line.DataLanguageName;
                    l_Header.LanguageEnglishName = l_Line.DataLanguageEnglishName;

                    break;
                }
            }

            return l_Header;
        }

        /// <summary>
        /// Reads the header and all the texts of the language's file.
        /// </summary>
        public LanguageFileInformation LoadLanguage(string idLanguage)
        {
            // Unlike LoadHeader, every header line overwrites the three fields, so the last one in
            // the file wins.
            LanguageFileInformation l_File = new LanguageFileInformation();
            Dictionary<string, string> l_Group;

            foreach (LanguageLineInformation l_Line in ReadLines(idLanguage))
            {
                if (l_Line.LineType == LanguageLineType.Header)
                {
                    l_File.LanguageID = l_Line.DataLanguage;
                    l_File.LanguageName = l_Line.DataLanguageName;
                    l_File.LanguageEnglishName = l_Line.DataLanguageEnglishName;
                }
                else if (l_Line.LineType == LanguageLineType.Text)
                {
                    if (!l_File.Texts.TryGetValue(l_Line.Group, out l_Group))
                    {
                        l_Group = new Dictionary<string, string>();
                        l_File.Texts.Add(l_Line.Group, l_Group);
                    }

                    // The indexer lets a repeated key replace the earlier text instead of
                    // throwing: 'MSG.OK=Yes' followed by 'msg.ok=Fine' leaves Texts["MSG"]["OK"]
                    // as "Fine".
                    l_Group[l_Line.TextID] = l_Line.TextValue;
                }
            }

            return l_File;
        }

        //
        // Private Methods
        //

        private List<LanguageLineInformation> ReadLines(string idLanguage)
        {
            string l_StrPath = Path.Combine(m_LocationManager.GetLanguagesLocation(), string.Format(LocationFileNameTypes.LANGUAGE_FILE_FORMAT, idLanguage));

            // Checked before the try block, so a missing file gives the not-found exception and
            // not the wrapped one.
            if (!File.Exists(l_StrPath))
                throw new LanguageManagerLanguageFileNotFoundException(idLanguage);

            try
            {
                List<LanguageLineInformation> l_Lines = new List<LanguageLineInformation>();

                // The file is read whole as UTF-8; an I/O error here lands in the catch below.
                foreach (string l_StrLine in File.ReadAllLines(l_StrPath, Encoding.UTF8))
                {
                    l_Lines.Add(ParseLine(l_StrLine));
                }

                return l_Lines;
            }
            catch (Exception ex)
            {
                throw new LanguageManagerLanguageCannotBeLoadedException(idLanguage, ex);
            }
        }

        private LanguageLineInformation ParseLine(string line)
        {
            LanguageLineInformation l_Line = new LanguageLineInformation();
            // Trimming makes indented lines, trailing spaces and whitespace-only lines count the
            // same as their bare content.
            string l_StrLine = line.Trim();
            int l_Index;

            if (l_StrLine.Length == 0)
            {
                l_Line.LineType = LanguageLineType.Empty;
                return l_Line;
            }

            // Only the first '=' splits key from value, so 'A.B=x=y' gives key 'A.B' and value
            // 'x=y'.
            l_Index = l_StrLine.IndexOf('=');

            // A non-empty line without '=' is kept as a comment, so such a line is skipped without
            // error.
            if (l_StrLine[0] == COMMENT_MARK || l_Index == -1)
            {
                l_Line.LineType = LanguageLineType.Comment;
                return l_Line;
            }

            // Upper-casing makes the key side of a lookup case-blind; the value keeps its case and
            // inner spacing.
            string l_StrKey = l_StrLine.Substring(0, l_Index).Trim().Replace("\\r", "\r").Replace("\\n", "\n").ToUpper();
            string l_StrValue = l_StrLine.Substring(l_Index + 1).Trim();

            if (l_StrKey == HEADER_KEY)
            {
                string[] l_Fields = l_StrValue.Split('|');

                l_Line.LineType = LanguageLineType.Header;
                l_Line.DataLanguage = l_Fields[0].Trim();
                // Missing fields fall back in turn: 'LANGUAGE=de|Deutsch' gives the English name
                // 'Deutsch', and 'LANGUAGE=de' gives 'de' for all three.
                l_Line.DataLanguageName = l_Fields.Length > 1 ? l_Fields[1].Trim() : l_Line.DataLanguage;
                l_Line.DataLanguageEnglishName = l_Fields.Length > 2 ? l_Fields[2].Trim() : l_Line.DataLanguageName;

                return l_Line;
            }

            // Split as the manager does: the group is what stands before the first dot.
            l_Index = l_StrKey.IndexOf('.');

            l_Line.LineType = LanguageLineType.Text;
            l_Line.Group = l_Index == -1 ? "" : l_StrKey.Substring(0, l_Index);
            // With no dot l_Index is -1, so Substring(0) keeps the whole key as TextID;
            // 'MSG.SUB.OK' gives group 'MSG' and TextID 'SUB.OK'.
            l_Line.TextID = l_StrKey.Substring(l_Index + 1);
            l_Line.TextValue = l_StrValue;

            return l_Line;
        }
    }
}
