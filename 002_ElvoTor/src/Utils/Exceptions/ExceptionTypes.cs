namespace ElvoTor.Utils.Exceptions
{
    /// <summary>
    /// Language keys of the exception texts.
    /// </summary>
    public static class ExceptionTypes
    {
        public const string LANGUAGE_MANAGER_EXCEPTION = "EXCEPTIONS.LANGUAGE_MANAGER_EXCEPTION";

        /// <summary>
        /// {0} is the language ID.
        /// </summary>
        public const string LANGUAGE_MANAGER_CANNOT_FIND_LANGUAGE_FILE = "EXCEPTIONS.LANGUAGE_MANAGER_CANNOT_FIND_LANGUAGE_FILE_{0}";

        /// <summary>
        /// {0} is the language ID.
        /// </summary>
        public const string LANGUAGE_MANAGER_FILE_CANNOT_BE_LOADED = "EXCEPTIONS.LANGUAGE_MANAGER_FILE_CANNOT_BE_LOADED_{0}";
    }
}
