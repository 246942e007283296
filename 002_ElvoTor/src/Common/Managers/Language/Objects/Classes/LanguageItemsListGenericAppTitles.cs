namespace ElvoTor.Common.Managers.Language.Objects.Classes
{
    /// <summary>
    /// Language keys of the program's titles.
    /// </summary>
    public static class LanguageItemsListGenericAppTitles
    {
        public const string _901_PROGRESS_VIEW = "_901_PROGRESS_VIEW";
    }
}
