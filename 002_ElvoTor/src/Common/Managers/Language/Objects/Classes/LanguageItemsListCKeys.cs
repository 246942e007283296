namespace ElvoTor.Common.Managers.Language.Objects.Classes
{
    /// <summary>
    /// Language keys of the C-Key texts.
    /// </summary>
    public static class LanguageItemsListCKeys
    {
        public const string _44_PLUG_KEY_NORMALMODE = "_44_PLUG_KEY_NORMALMODE";
    }
}
