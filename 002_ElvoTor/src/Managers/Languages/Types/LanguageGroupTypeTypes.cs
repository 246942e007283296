namespace ElvoTor.Managers.Languages.Types
{
    /// <summary>
    /// Keys of the language manager's own texts.
    /// </summary>
    public static class LanguageGroupTypeTypes
    {
        public const string EXCEPTION_LANGUAGE_ID_MUST_BE_NOT_EMPTY = "EXCEPTIONS.LANGUAGE_ID_MUST_BE_NOT_EMPTY";
    }
}
