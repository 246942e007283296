namespace ElvoTor.Common.Managers.Language.Objects.Classes
{
    /// <summary>
    /// Language keys of the job texts.
    /// </summary>
    public static class LanguageItemsListJobGlobal
    {
        public const string _3_JOB_DELETING = "_3_JOB_DELETING";
    }
}
