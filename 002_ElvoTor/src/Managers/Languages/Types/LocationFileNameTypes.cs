namespace ElvoTor.Managers.Languages.Types
{
    /// <summary>
    /// Names of the files found in the program's folders.
    /// </summary>
    public static class LocationFileNameTypes
    {
        /// <summary>
        /// Language files: "Language_" and the language ID.
        /// </summary>
        public const string MASK_LANGUAGE = "Language_*.lng";

        public const string LANGUAGE_FILE_FORMAT = "Language_{0}.lng";
    }
}
