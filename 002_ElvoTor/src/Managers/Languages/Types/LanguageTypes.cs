namespace ElvoTor.Managers.Languages.Types
{
    /// <summary>
    /// IDs of the languages, as they stand in the language file names.
    /// </summary>
    public static class LanguageTypes
    {
        public const string Spanish = "es-ES";

        public const string English = "en-US";
        public const string German = "DE";
        public const string Italian = "IT";
        public const string Portuguese = "PT";
        public const string Russian = "RU";
        public const string SpanishMexico = "MX";
        public const string Turkish = "TR";
    }
}
