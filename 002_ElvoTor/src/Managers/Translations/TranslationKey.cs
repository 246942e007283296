namespace ElvoTor.Managers.Translations
{
    /// <summary>
    /// Names of the backup operations written in the business log.
    /// </summary>
    public static class TranslationKey
    {
        public const string KEY_FULLBACKUP = "KEY_FULLBACKUP";
        public const string KEY_SYSTEMBACKUP = "KEY_SYSTEMBACKUP";
        public const string KEY_SYSTEMRESTORE = "KEY_SYSTEMRESTORE";
    }
}
