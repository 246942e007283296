/*
 * Holds string constants that serve as keys for dialog, message and title texts about handing in
 * keys and cleaning dynamic accesses. Each value spells its own identifier, so code and language
 * files name one text with the same word.
 */
namespace ElvoTor.Managers
{
    /// <summary>
    /// Language keys of the hand-in texts.
    /// </summary>
    public static class LanguageGroupType
    {
        /// <summary>
        /// None of these keys holds a dot, so LanguageLoader files each one under the group it
        /// keeps for dot-free keys, with the whole key as text ID.
        /// </summary>
        public const string DIALOG_CKEYHANDIN = "DIALOG_CKEYHANDIN";
        public const string MSG_CKEY_HAND_IN_FAILED = "MSG_CKEY_HAND_IN_FAILED";
        public const string DIALOG_MECHANICALKEYHANDIN = "DIALOG_MECHANICALKEYHANDIN";
        public const string MSG_HANDIN_MECHANICAL_KEY_FAILED = "MSG_HANDIN_MECHANICAL_KEY_FAILED";
        public const string MSG_FAILED_TO_CLEAN_DYNAMIC_ACCESSES = "MSG_FAILED_TO_CLEAN_DYNAMIC_ACCESSES";
        public const string DIALOG_ELECTRONICKEYHANDIN = "DIALOG_ELECTRONICKEYHANDIN";
        public const string MSG_HANDIN_ELECTRONIC_KEY_FAILED = "MSG_HANDIN_ELECTRONIC_KEY_FAILED";
        public const string TITLE_SELECT_CKEY_HAND_IN = "TITLE_SELECT_CKEY_HAND_IN";
        public const string TITLE_SELECT_HANDIN_KEY = "TITLE_SELECT_HANDIN_KEY";
        public const string TITLE_HANDOUTIN_LETTER_TEMPLATES_SELECT = "TITLE_HANDOUTIN_LETTER_TEMPLATES_SELECT";
        public const string MSG_GET_ACCESS_FROM_DB_FAILED = "MSG_GET_ACCESS_FROM_DB_FAILED";
        public const string MSG_FAILED_TO_REMOVE_DYNAMIC_KEY_ACCESSES = "MSG_FAILED_TO_REMOVE_DYNAMIC_KEY_ACCESSES";
    }
}
