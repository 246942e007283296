namespace ElvoTor.Managers.Languages.Types
{
    /// <summary>
    /// IDs of the languages, as they stand in the language file names.
    /// </summary>
    public static class LanguageTypes
    {
        public const string Spanish = "ES";

        public const string English = "EN";
    }
}
