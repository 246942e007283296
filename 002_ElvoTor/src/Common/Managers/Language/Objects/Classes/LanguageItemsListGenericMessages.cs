namespace ElvoTor.Common.Managers.Language.Objects.Classes
{
    /// <summary>
    /// Language keys of the general messages.
    /// </summary>
    public static class LanguageItemsListGenericMessages
    {
        public const string _20_ASK_CANCEL = "_20_ASK_CANCEL";
    }
}
